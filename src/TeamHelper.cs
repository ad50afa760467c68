using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class TeamHelper
{
    public static Team GetOpponent(Team team) => throw new NotImplementedException();
}
