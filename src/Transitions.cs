using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class Transitions
{
    public static Transition Out;

    public static Transition In;
}
