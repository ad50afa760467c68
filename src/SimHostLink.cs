using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class SimHostLink
{
    public Index2 IndexA;

    public Index2 IndexB;

    public LinkDirection Direction;

    public Axis Axis;

    public bool IsSevered;

    public LinkCounter CounterA;

    public LinkCounter CounterB;

    public Vector2 OffsetA;

    public Vector2 OffsetB;

    public SimHost HostA;

    public SimHost HostB;

    public bool IsDrawnBy(SimHost host) => throw new NotImplementedException();

    public LinkDirection GetDirection(Index2 index) => throw new NotImplementedException();

    public SimHost GetOtherHost(SimHost host) => throw new NotImplementedException();
}
