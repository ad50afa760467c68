using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public enum SamplerState
{
    None,
    Wrap,
    Rotate90,
    Rotate180,
    Rotate270
}
