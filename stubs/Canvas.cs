using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class Canvas
{
    public Canvas()
    {
        throw new NotImplementedException();
    }

    public Canvas(Index2 size)
    {
        throw new NotImplementedException();
    }

    public Index2 Size;

    public RenderTarget GetTarget() => throw new NotImplementedException();
}
