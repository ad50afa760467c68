using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public sealed class GameStats
{
    private readonly SaveData saveFile;

    public GameStats(SaveData saveFile)
    {
        this.saveFile = saveFile;
    }

    public void RecordVignetteChoice(string vignette, int conversation, int entryIndex, int choice) => throw new NotImplementedException("issue 5");
}
