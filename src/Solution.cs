using System;
using System.Collections.Generic;

public sealed class Solution
{
    public Dictionary<ScoreMetric, int> Statistics = new Dictionary<ScoreMetric, int>();

    public List<SolutionExa> Exas = new List<SolutionExa>();

    public void RebuildEnergySurvey() => throw new NotImplementedException("issue 4");

    public Puzzle GetPuzzle() => throw new NotImplementedException("issue 4");

    public int GetPuzzleId() => throw new NotImplementedException("issue 4");

    public static class Numbering
    {
        public static int FirstExaId;
    }
}
