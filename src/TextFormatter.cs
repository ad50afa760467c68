using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class TextFormatter
{
    public static string Normalize(string text) => throw new NotImplementedException();
}
