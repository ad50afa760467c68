using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public enum Register
{
    X,
    T,
    M,
    F,
    GX,
    GY,
    GZ,
    GP,
    CO,
    CI
}
