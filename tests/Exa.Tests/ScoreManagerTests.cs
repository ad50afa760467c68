/*
 * Checks how saved scores for a puzzle become per-metric results, best values and leaderboard
 * distributions, using a fresh GameLogic whose save file sits in a temporary folder unique to each
 * test instance. The main case writes a solution file and loads it through SolutionManager. It
 * saves three score sets, renews the leaderboard scores and reads the metrics back. Other cases
 * cover saves that skip the leaderboard, a score set missing a metric, and a compressed
 * leaderboard answer passed straight to the private retrieval callback by reflection. Dispose
 * removes the folder and everything in it after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ionic.Zlib;
using Xunit;

/// <summary>
/// ScoreManager as GameLogic creates it, against the in-memory leaderboard stand-ins.
/// </summary>
public class ScoreManagerTests : IDisposable
{
    /// <summary>
    /// A new Guid in "N" form gives each test instance its own folder, because xUnit builds a new
    /// class instance for every test.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "exa-scores-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// xUnit calls this after each test. The recursive delete removes the save file and any
    /// solution files written into the folder.
    /// </summary>
    public void Dispose()
    {
        if (Directory.Exists(this.folder))
        {
            Directory.Delete(this.folder, true);
        }
    }

    /// <summary>
    /// The window handles are zero and the save file is a path under the test folder, so each game
    /// starts with no solved puzzles or stored metrics.
    /// </summary>
    private GameLogic Start()
    {
        return new GameLogic(new WindowState(IntPtr.Zero, IntPtr.Zero), new SaveData(Path.Combine(this.folder, "save.cfg")));
    }

    /// <summary>
    /// Builds a score set holding all three metrics, which SaveScores needs (see the missing-metric
    /// test).
    /// </summary>
    private static Dictionary<ScoreMetric, int> Scores(int cycles, int size, int activity)
    {
        return new Dictionary<ScoreMetric, int> { { ScoreMetric.Cycles, cycles }, { ScoreMetric.Size, size }, { ScoreMetric.Activity, activity } };
    }

    [Theory]
    [InlineData(1, "1:0")]
    [InlineData(9, "9:0:b")]
    public void SavedSolutionKeepsTheLowerScoresAndComesBackAsADistribution(int puzzleId, string cyclesKey)
    {
        GameLogic game = this.Start();
        Directory.CreateDirectory(this.folder);
        // Statistics come from the Cycles, Size and Activity header lines (40, 10, 3). Each "Exa
        // =" line starts an exa, so XB has no lines and its code is empty.
        File.WriteAllText(Path.Combine(this.folder, puzzleId + ".txt"), $"Puzzle = {puzzleId}\nCycles = 40\nSize = 10\nActivity = 3\nExa = XA\nGRAB 200\nLINK 800\nExa = XB\n");
        // Folder is static state on SolutionManager, so it must point at the test folder before
        // Get reads the file.
        SolutionManager.Folder = this.folder;
        Solution solution = SolutionManager.Get(puzzleId);
        Assert.Equal(new[] { "XA", "XB" }, solution.Exas.Select(e => e.Name));
        Assert.Equal(new[] { "GRAB 200\nLINK 800", string.Empty }, solution.Exas.Select(e => e.Code));

        // The three saves are (40,10,3), then (35,12,3), then (40,10,3) again. Best keeps the
        // lowest value per metric, so cycles ends at 35 and size at 10. Each save with
        // updateScores submits once, so there are 3 submissions and the last one is (40,10,3).
        game.Scores.SaveScores(solution, new Dictionary<ScoreMetric, int>(solution.Statistics), true);
        game.Scores.SaveScores(solution, Scores(35, 12, 3), true);
        game.Scores.SaveScores(solution, Scores(40, 10, 3), true);
        game.Scores.RenewLeaderboardScores();

        Dictionary<ScoreMetric, MetricScore> metrics = game.Scores.GetMetricScores(solution.GetPuzzle(), solution);
        MetricScore cycles = metrics[ScoreMetric.Cycles];
        Assert.Equal(cyclesKey, cycles.Name);
        // Result is the loaded solution's own statistic (40), not the best value stored for the
        // puzzle.
        Assert.Equal(40, cycles.Result);
        Assert.Equal(35, cycles.Best.GetValue());
        Assert.Equal(35, cycles.AllScores.GetValue().Score);
        Assert.Equal(new[] { 0.5f, 0f, 0f, 0f, 0f, 1f }, cycles.AllScores.GetValue().Percentile);
        Assert.Equal(10, metrics[ScoreMetric.Size].Best.GetValue());
        Assert.Equal(new[] { 1f, 0f, 0.5f }, metrics[ScoreMetric.Size].AllScores.GetValue().Percentile);
        Assert.Equal(new[] { 1f }, metrics[ScoreMetric.Activity].AllScores.GetValue().Percentile);
        Assert.Equal((puzzleId, 40, 10, 3), game.StarryPastLeaderboardClient.Submitted.Last());
        Assert.Equal(3, game.StarryPastLeaderboardClient.Submitted.Count);
    }

    /// <summary>
    /// Without updateScores a tracked puzzle is only marked solved; an untracked one (status None)
    /// only gets its record. Neither touches the metrics or the leaderboards.
    /// </summary>
    [Theory]
    [InlineData(1, false)]
    [InlineData(12, true)]
    [InlineData(12, false)]
    public void SavingWithoutLeaderboardMarksSolvedOrWritesTheRecord(int puzzleId, bool updateScores)
    {
        GameLogic game = this.Start();
        Puzzle puzzle = Puzzles.Get(puzzleId);
        game.Scores.SaveScores(new Solution { PuzzleId = puzzleId }, Scores(20, 5, 1), updateScores);
        game.Scores.RenewLeaderboardScores();

        // Puzzles whose Status is None are untracked. A tracked puzzle ends up solved with no
        // record stored. An untracked one is not marked solved and gets puzzle.Record as its
        // record.
        bool tracked = puzzle.Status != SolveStatus.None;
        Assert.Equal(tracked, game.SaveFile.IsSolved(puzzle, false));
        Assert.Equal(tracked ? 0u : puzzle.Record, game.SaveFile.GetUintRecord(puzzle).Else(0u));
        // EmptyHolder.None stands for no solution, which is why Result is null below.
        MetricScore cycles = game.Scores.GetMetricScores(puzzle, EmptyHolder.None)[ScoreMetric.Cycles];
        Assert.False(cycles.Best.HasValue());
        Assert.False(cycles.AllScores.HasValue());
        Assert.Null(cycles.Result);
        Assert.Empty(game.StarryPastLeaderboardClient.Submitted);
    }

    [Fact]
    public void AMissingMetricThrowsAfterCopyingTheEarlierOnes()
    {
        GameLogic game = this.Start();
        var solution = new Solution { PuzzleId = 1 };
        var scores = new Dictionary<ScoreMetric, int> { { ScoreMetric.Cycles, 20 }, { ScoreMetric.Activity, 1 } };

        // The score set has no Size entry. Cycles is copied into Statistics before the throw and
        // Activity is not, so the metrics are handled in the order Cycles, Size, Activity.
        Assert.Throws<InvalidStateException>(() => game.Scores.SaveScores(solution, scores, true));
        Assert.Equal(20, solution.Statistics[ScoreMetric.Cycles]);
        Assert.False(solution.Statistics.ContainsKey(ScoreMetric.Activity));
        // No metric reaches the save file, so the copy into Statistics happens before anything is
        // stored.
        Assert.False(game.SaveFile.GetMetric(solution.GetPuzzle(), ScoreMetric.Cycles).HasValue());
    }

    /// <summary>
    /// Answers the leaderboard could send: all-zero counts stay zero, and text that is not a score
    /// and counts gives no distribution.
    /// </summary>
    [Theory]
    [InlineData("1:0:50,0,0", "0,0")]
    [InlineData("1:0:50", null)]
    [InlineData("1:0:50,x", null)]
    public void LeaderboardAnswerIsReadIntoTheDistribution(string answer, string expected)
    {
        GameLogic game = this.Start();
        // The callback takes the zlib-compressed answer text. Calling it by reflection skips the
        // network round trip.
        typeof(ScoreManager).GetMethod("LeaderboardScoresRetrieved", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(game.Scores, new object[] { ZlibStream.CompressString(answer) });

        Maybe<CurveData> curve = game.Scores.GetMetricScores(Puzzles.Get(1), EmptyHolder.None)[ScoreMetric.Cycles].AllScores;
        Assert.Equal(expected != null, curve.HasValue());
        // A valid answer with counts "0,0" gives a two-entry percentile of zeros. Joining the
        // floats gives "0,0", and the score is the 50 after the second colon.
        curve.IfSome(c => Assert.Equal(expected, string.Join(",", c.Percentile)));
        curve.IfSome(c => Assert.Equal(50, c.Score));
    }
}
