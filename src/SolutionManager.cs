using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class SolutionManager
{
    public static Solution Get(int puzzleId) => throw new NotImplementedException();
}
