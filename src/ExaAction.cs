using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class ExaAction
{
    public SimExa Exa;

    public Maybe<SimExa> Target;
}
