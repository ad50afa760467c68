using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class SimFile : SimEntity
{
    public static int maxFileSlots;

    public List<ExaValue> data;

    public FileFlags Flags;

    public bool IsJustDropped;

    public Team Team;

    public int Variant;

    public FileContents Contents;

    public Texture Icon;

    public bool IsGlobal() => throw new NotImplementedException();
}
