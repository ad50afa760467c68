using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class TextHelper
{
    public static string FormatName(string name) => throw new NotImplementedException();
}
