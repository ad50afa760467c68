using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class StandaloneAnimation
{
    public Texture[] Frames;

    public Vector2 Start;

    public bool Loop;

    public int FramesToSkip;

    public float Time;

    public float Scale;
}
