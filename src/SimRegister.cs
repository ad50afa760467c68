using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class SimRegister
{
    public Maybe<string> Label;

    public Index2 Position;

    public SimHost Host;

    public RegisterKind Kind;

    public string Name;
}
