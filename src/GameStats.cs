using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class GameStats
{
    public void RecordVignetteChoice(string vignette, int conversation, int entryIndex, int choice) => throw new NotImplementedException();
}
