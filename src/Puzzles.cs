using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public static class Puzzles
{
    public static Puzzle PacifistsOffer;

    public static Puzzle Orrery;

    public static int SkewedWestLabels;

    public static int OpticalNetwork;

    public static int SkewedNorthLabels;

    public static int TargetHost;

    public static int CompactLinks;

    public static int LinkCounters;

    public static int SignalExit;

    public static int DelayCounter;

    public static int OverlayFiles;

    public static Puzzle Has(Puzzle puzzle) => throw new NotImplementedException();

    public static IEnumerable<Puzzle> All() => throw new NotImplementedException();

    public static Puzzle Get(int puzzleId) => throw new NotImplementedException();
}
