using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class ExaSpriteSet
{
    public Texture[] Idle;

    public Texture[] Working;

    public Texture[] Shaking;

    public Texture[] Moving;

    public Texture[] Crashing;
}
