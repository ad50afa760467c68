using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class PixelImage
{
    public int Width() => throw new NotImplementedException();

    public int Height() => throw new NotImplementedException();

    public PackedColor GetPixel(int x, int y) => throw new NotImplementedException();
}
