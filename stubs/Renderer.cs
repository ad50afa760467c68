using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class Renderer
{
    public static void Present(WindowState window) => throw new NotImplementedException();

    public static void Clear(WindowState window, Color color) => throw new NotImplementedException();

    public static bool IsFlipped() => throw new NotImplementedException();

    public static PixelImage ReadPixels(Texture texture) => throw new NotImplementedException();

    public static void ClearTarget(RenderTarget target, Color color) => throw new NotImplementedException();

    public static Maybe<PixelImage> LoadImage(string path, bool premultiply) => throw new NotImplementedException();
}
