using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class ErrorMessages
{
    public static string NoFileHeld;

    public static string EndOfFile;

    public static string NumericValueRequired;

    public static string InvalidRead;

    public static string UnknownLabel;

    public static string CannotWriteFile;

    public static string FileFull;

    public static string CannotWriteRegister;
}
