using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class TextTiming
{
    public static float SecondsPerCharacter;

    public static Matrix4? DefaultTransform;

    public static Color HighlightColor;

    public static Color HeadlineColor;
}
