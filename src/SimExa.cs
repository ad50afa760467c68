using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class SimExa : SimEntity
{
    public Maybe<ExaValue> memory;

    public SimExaMemoryType memoryType;

    public SimExaMemory lastMemory;

    public int fileOffset;

    public ExaValue x;

    public ExaValue t;

    public int g_x;

    public int g_y;

    public int g_z;

    public bool[] g_p;

    public int co;

    public ExaValue ci;

    public int sleepTimeout;

    public bool forceClear;

    public bool showEntLabels;

    public SimHost LogicHost() => throw new NotImplementedException();

    public ExaState State;

    public Maybe<SimHostLink> Link;

    public float Highlight;

    public ExaPose Pose;

    public int Mode;

    public Team Team;

    public int Facing;

    public bool IsActive;

    public Maybe<SimFile> HeldFile;

    public Maybe<ExaValue> LastValue;

    public Index2 GetPreviousPosition() => throw new NotImplementedException();
}
