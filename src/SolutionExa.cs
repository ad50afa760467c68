using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class SolutionExa
{
    public void AssignId(int id) => throw new NotImplementedException();
}
