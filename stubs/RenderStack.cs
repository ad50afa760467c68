using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class RenderStack
{
    public static IDisposable Push(RenderTarget target, Matrix4 projection, Matrix4 view) => throw new NotImplementedException();

    public static IDisposable Push(RenderTarget target) => throw new NotImplementedException();

    public static void Clear(Color color) => throw new NotImplementedException();
}
