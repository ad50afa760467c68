using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class UiButton
{
    public static UiButton Create(LocString text, Vector2 position, Vector2 size, bool disabled) => throw new NotImplementedException();

    public bool WasClicked(bool a, bool b) => throw new NotImplementedException();
}
