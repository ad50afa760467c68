using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class SimEntity
{
    public EntityID GetId() => throw new NotImplementedException();

    public Index2 GetPosition() => throw new NotImplementedException();

    public SimHost GetHost() => throw new NotImplementedException();

    public string GetDisplayName(Team team) => throw new NotImplementedException();
}
