using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class GifMovie
{
    public GifMovie(string path, int simulationSlots)
    {
        throw new NotImplementedException();
    }

    public void SetDelay(int milliseconds) => throw new NotImplementedException();

    public void AddFrame(PixelImage frame) => throw new NotImplementedException();

    public void Finish() => throw new NotImplementedException();

    public void Abort() => throw new NotImplementedException();
}
