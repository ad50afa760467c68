using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class DialogueEntry
{
    public VignetteCharacter Character;

    public List<LocString> Lines;

    public CutsceneAction Action;
}
