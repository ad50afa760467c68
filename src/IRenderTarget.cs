using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public interface IRenderTarget
{
    bool IsWindow();
    void Present();
    void Clear(Color color);
}
