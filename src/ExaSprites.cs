using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class ExaSprites
{
    public static ExaSpriteSet Get(SimExa exa, Team team) => throw new NotImplementedException();

    public static Texture[] GetImpactAnimation(SimExa exa, Team team) => throw new NotImplementedException();

    public static Texture[] GetActionFrames(SimExa exa, Team team) => throw new NotImplementedException();

    public static Texture[] GetHitFrames(SimExa exa, Team team) => throw new NotImplementedException();
}
