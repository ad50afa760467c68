using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class Vignette
{
    public List<DialogueEntry> segments;

    public List<DialogueEntry> Guided0;

    public List<DialogueEntry> Guided1;

    public static string[] Names;

    public static string AttemptToRemoveVignetteEscapeCharacters(LocString text) => throw new NotImplementedException();
}
