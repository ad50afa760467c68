using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class SimBackground
{
    public bool IsBackLayer;

    public Texture Texture;

    public Color Color;

    public Vector2 Position;

    public SamplerState Sampler;
}
