using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class CurveData
{
    public int Score;

    public float[] Percentile;
}
