using System.Collections.Generic;

/// <summary>
/// A player's solution of one puzzle: its statistics and its exas.
/// </summary>
public sealed class Solution
{
    public int PuzzleId;

    public Dictionary<ScoreMetric, int> Statistics = new Dictionary<ScoreMetric, int>();

    public List<SolutionExa> Exas = new List<SolutionExa>();

    /// <summary>
    /// Nothing is derived from the statistics here, so there is nothing to rebuild.
    /// </summary>
    public void RebuildEnergySurvey()
    {
    }

    public Puzzle GetPuzzle()
    {
        return Puzzles.Get(this.PuzzleId);
    }

    public int GetPuzzleId()
    {
        return this.PuzzleId;
    }

    public static class Numbering
    {
        /// <summary>
        /// The id of a solution's first exa; the others follow in list order.
        /// </summary>
        public static readonly int FirstExaId = 1;
    }
}
