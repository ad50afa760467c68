using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class MessageAnimation
{
    public Index2 FromIndex;

    public Index2 ToIndex;

    public SimExa From;

    public SimExa To;

    public ExaValue FromMessage;

    public float Time;
}
