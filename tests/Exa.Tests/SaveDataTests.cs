/*
 * Each test works on save.cfg in a fresh folder under the temp path, which Dispose removes if it
 * exists. Values are written through one SaveData and checked through another built on the same
 * file name, so every setter is shown to reach the file and not just memory. Some tests write raw
 * strings into Config under SaveData.HistoryKey to see how GetHistory parses malformed text. A
 * theory at the end maps names to puzzles to check which saved facts count as solved.
 */
using System;
using System.IO;
using Xunit;

/// <summary>
/// SaveData on its file: what one instance writes, a second one on the same file reads back.
/// </summary>
public class SaveDataTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "exa-save-" + Guid.NewGuid().ToString("N"));

    private string FileName => Path.Combine(this.folder, "save.cfg");

    public void Dispose()
    {
        // The folder exists only if something created it, so the delete is guarded.
        if (Directory.Exists(this.folder))
        {
            Directory.Delete(this.folder, true);
        }
    }

    [Fact]
    public void EverySettingSurvivesANewSaveDataOnTheSameFile()
    {
        var save = new SaveData(this.FileName);
        Puzzle puzzle = Puzzles.Get(1);
        // A new save file starts with the name "Player".
        Assert.Equal("Player", save.GetName());
        // The user id, read before anything else, is 18 characters long and the same after a
        // reload.
        string userId = save.GetUserId();
        save.MarkSolved(puzzle);
        save.SetMetric(puzzle, ScoreMetric.Size, 17);
        save.SetMetric(puzzle, ScoreMetric.Activity, 2);
        // 4000000000 is beyond int range and 9000000000000 beyond uint range, so both record
        // widths have to survive storage.
        save.SetUintRecord(puzzle, 4000000000u);
        save.SetUlongRecord(puzzle, 9000000000000UL);
        // Only the pair with 2 is set; GetPairFlag("Speed", 1) stays false.
        save.SetPairFlag("Speed", 2);
        save.SetTags(new[] { "x", "y" });
        save.SetIntList("Main", true, new[] { 3, -4 });
        // The true and false lists under the same name are stored apart.
        save.SetIntList("Main", false, new[] { 5 });
        save.SetSoundEnabled(true);
        save.SetMusicEnabled(true);
        save.SetHintsEnabled(true);
        save.SetTipsEnabled(true);
        save.SetShowGrid(true);
        save.SetAutoSave(true);
        // A real newline and a literal backslash-n both come back unchanged, so the stored text
        // keeps them apart.
        save.SetNote(puzzle, "two\nlines \\n");
        save.SetName("Ada");
        save.SetLevel(7);
        save.SetHistory(new[] { Tuple.Create(100L, 3), Tuple.Create(250L, 7) });
        save.SetVignetteFinished("-1969055312", 2);

        var again = new SaveData(this.FileName);
        Assert.Equal(18, userId.Length);
        Assert.Equal(userId, again.GetUserId());
        Assert.True(again.IsSolved(puzzle, false));
        Assert.Equal(17, again.GetMetric(puzzle, ScoreMetric.Size).GetValue());
        // Cycles was never set, so it has no value even though the puzzle is solved.
        Assert.False(again.GetMetric(puzzle, ScoreMetric.Cycles).HasValue());
        Assert.Equal(4000000000u, again.GetUintRecord(puzzle).GetValue());
        Assert.Equal(9000000000000UL, again.GetUlongRecord(puzzle).GetValue());
        Assert.True(again.GetPairFlag("Speed", 2));
        Assert.False(again.GetPairFlag("Speed", 1));
        Assert.Equal(new[] { "x", "y" }, again.GetTags());
        Assert.Equal(new[] { 3, -4 }, again.GetIntList("Main", true));
        Assert.Equal(new[] { 5 }, again.GetIntList("Main", false));
        Assert.True(again.GetSoundEnabled() && again.GetMusicEnabled() && again.GetHintsEnabled());
        Assert.True(again.GetTipsEnabled() && again.GetShowGrid() && again.GetAutoSave());
        Assert.Equal("two\nlines \\n", again.GetNote(puzzle).GetValue());
        Assert.Equal("Ada", again.GetName());
        Assert.Equal(7, again.GetLevel());
        Assert.Equal(new[] { Tuple.Create(100L, 3), Tuple.Create(250L, 7) }, again.GetHistory());
        Assert.True(again.IsVignetteFinished("-1969055312", 2));
        Assert.False(again.IsVignetteFinished("-1969055312", 1));

        // Clearing metrics removes Size and Activity, and clearing the ulong record leaves the
        // uint record in place.
        again.ClearAllMetrics(puzzle);
        again.ClearUlongRecord(puzzle);
        var third = new SaveData(this.FileName);
        Assert.False(third.GetMetric(puzzle, ScoreMetric.Size).HasValue());
        Assert.False(third.GetMetric(puzzle, ScoreMetric.Activity).HasValue());
        Assert.False(third.GetUlongRecord(puzzle).HasValue());
        Assert.True(third.GetUintRecord(puzzle).HasValue());
    }

    [Fact]
    public void TagsComeBackTrimmedAndSplitAtEveryComma()
    {
        var save = new SaveData(this.FileName);
        // Tags come back split at every comma and trimmed: " a " and "b,c" become a, b and c.
        save.SetTags(new[] { " a ", "b,c" });
        Assert.Equal(new[] { "a", "b", "c" }, new SaveData(this.FileName).GetTags());
    }

    [Theory]
    [InlineData("100,3;bad;1,2,3;;250,7", "100,3;250,7")]
    [InlineData(null, "")]
    public void HistorySkipsPiecesWithoutTwoFields(string stored, string expected)
    {
        var save = new SaveData(this.FileName);
        if (stored != null)
        {
            save.Config.SetValue(SaveData.HistoryKey, stored);
        }
        Assert.Equal(expected, string.Join(";", Array.ConvertAll(save.GetHistory(), p => $"{p.Item1},{p.Item2}")));
    }

    [Fact]
    public void HistoryWithANonNumericFieldThrows()
    {
        var save = new SaveData(this.FileName);
        // "100,x" has two fields, so it is not skipped, and its non-numeric value throws
        // FormatException.
        save.Config.SetValue(SaveData.HistoryKey, "100,3;100,x");
        Assert.Throws<FormatException>(() => save.GetHistory());
    }

    /// <summary>
    /// "flag" marks the puzzle solved, a metric name stores that metric.
    /// </summary>
    [Theory]
    [InlineData("Sample", "flag", "Sample", false, true)]
    [InlineData("Sample", "flag", "Sample", true, false)]
    [InlineData("Sample", "Cycles", "Sample", true, true)]
    [InlineData("Sample", "Size", "Sample", false, false)]
    [InlineData("Orrery", "flag", "Offer", false, true)]
    [InlineData("Orrery", "flag", "Offer", true, false)]
    [InlineData("Orrery", "Cycles", "Offer", true, true)]
    [InlineData("Offer", "flag", "Orrery", false, false)]
    public void IsSolvedFollowsTheFlagTheCyclesMetricAndOrrery(string marked, string how, string asked, bool experiment, bool expected)
    {
        var save = new SaveData(this.FileName);
        if (how == "flag")
        {
            // The flag marks the puzzle solved only when not asked for an experiment; a Cycles
            // metric counts either way, a Size metric never does.
            save.MarkSolved(Find(marked));
        }
        else
        {
            save.SetMetric(Find(marked), Enum.Parse<ScoreMetric>(how), 5);
        }
        // Solving Orrery also counts for PacifistsOffer, but solving PacifistsOffer does not count
        // for Orrery.
        Assert.Equal(expected, new SaveData(this.FileName).IsSolved(Find(asked), experiment));
    }

    private static Puzzle Find(string name)
    {
        // Any name other than "Orrery" or "Offer" maps to puzzle 1.
        return name == "Orrery" ? Puzzles.Orrery : name == "Offer" ? Puzzles.PacifistsOffer : Puzzles.Get(1);
    }
}
