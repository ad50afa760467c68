using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class FileContents
{
    public int Count() => throw new NotImplementedException();

    public int CountFor(Team team) => throw new NotImplementedException();
}
