using System.Collections.Generic;

/// <summary>
/// Stand-in for the second leaderboard server, in memory: it keeps every submitted score.
/// </summary>
public class StarryLeaderboardClient
{
    public readonly List<(int PuzzleId, int Cycles, int Size, int Activity)> Submitted = new List<(int PuzzleId, int Cycles, int Size, int Activity)>();

    public void SubmitScore(int puzzleId, int cycles, int size, int activity)
    {
        this.Submitted.Add((puzzleId, cycles, size, activity));
    }
}
