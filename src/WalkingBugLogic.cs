using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class WalkingBugLogic
{
    public void SetRowBits(bool[] bits, int row) => throw new NotImplementedException();
}
