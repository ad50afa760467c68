using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class GameState
{
    public bool IsReady() => throw new NotImplementedException();
}
