using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class MetricScore
{
    public ScoreMetric Category;

    public string Name;

    public Maybe<CurveData> AllScores;

    public int? Result;

    public Maybe<int> Best;
}
