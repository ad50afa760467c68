using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class Label
{
    public string id;

    public LabelType type;

    public bool locked;
}
