using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public enum ScoreMetric
{
    Cycles,
    Size,
    Activity
}
