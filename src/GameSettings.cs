using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public sealed class GameSettings
{
    private readonly SaveData saveFile;

    public GameSettings(SaveData saveFile)
    {
        this.saveFile = saveFile;
    }

    public Maybe<string> GifDirectory;
}
