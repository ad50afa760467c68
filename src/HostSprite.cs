using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class HostSprite
{
    public Texture Texture;

    public Vector2 Offset;

    public SamplerState Rotation;
}
