/*
 * Keeps the player's save state in a ConfigFile as string key/value pairs. Every accessor builds
 * its key from one of the templates below, filled by string.Format with a puzzle ID, metric,
 * category or vignette. Numbers and booleans are stored with ToString and read back through
 * TryParse, and lists are stored as comma- or semicolon-joined text. Readers fall back to a
 * default or an empty array when the key yields no value, so nothing has to be created before the
 * first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class SaveData
{
    /// <summary>
    /// Every accessor reads and writes through this one ConfigFile, and it is public, so other code
    /// can reach the same keys directly.
    /// </summary>
    public readonly ConfigFile Config;

    public SaveData(string Filename)
    {
        Config = new ConfigFile(Filename);
    }

    /// <summary>
    /// Reads look only under these exact texts, so changing a template or a format argument leaves
    /// values saved under the old key unreachable.
    /// </summary>
    private static readonly string UserIdKey = "TutorialEnabled";
    private static readonly string PuzzleSolvedKey = "Puzzle/{0}";
    private static readonly string PuzzleScoreKey = "Puzzle Score {0}/{1}";
    private static readonly string PuzzleMinTimeKey = "Puzzle/{0}/Time";
    private static readonly string PuzzleMinEnergyKey = "Puzzle/{0}/Energy";
    private static readonly string AchieveAcquired = "Achieve/{0}.{1}";
    private static readonly string DifficultyCategoriesKey = "DiffCategories";
    private static readonly string CategoryPuzzlesKey = "Category/{0}/{1}";
    private static readonly string SoundEnabledKey = "BigRedButton";
    private static readonly string MusicEnabledKey = "ArcadeMode";
    private static readonly string HintsEnabledKey = "BestArcadePuzzles";
    private static readonly string TipsEnabledKey = "GameMode";
    private static readonly string ShowGridKey = "SkipEndOfGameScreen";
    private static readonly string NoteKey = "Position/{0}";
    private static readonly string NameKey = "DurableSituation";
    private static readonly string AutoSaveKey = "Skip3DSolveScreen";
    private static readonly string LevelKey = "MeasurementSystem";
    public static readonly string HistoryKey = "AlienLeaderboard";
    private static readonly string VignetteFinishedKey = "Vignette/{0}/{1}";

    /// <summary>
    /// Generates the identifier on the first call and stores it, so later calls, including the
    /// leaderboard names built from it, get the same value.
    /// </summary>
    public string GetUserId()
    {
        var userId = Config.GetValue(UserIdKey);
        if (!userId.HasValue())
        {
            userId = Utility.GetRandomName(GameConstants.Random, 18);
            Config.SetValue(UserIdKey, userId.GetValue());
        }
        return userId.GetValue();
    }

    public void MarkSolved(Puzzle puzzle)
    {
        Config.SetValue(string.Format(PuzzleSolvedKey, puzzle.ID), "True");
    }

    public Maybe<int> GetMetric(Puzzle puzzle, ScoreMetric scoreCategory)
    {
        // The metric is formatted as its int value, so puzzle ID 7 with a metric whose value is 1
        // reads "Puzzle Score 7/1".
        return Config.GetValueAs<int>(int.TryParse, string.Format(PuzzleScoreKey, puzzle.ID, (int) scoreCategory));
    }

    public void SetMetric(Puzzle puzzle, ScoreMetric scoreCategory, int value)
    {
        Config.SetValue(string.Format(PuzzleScoreKey, puzzle.ID, (int) scoreCategory), value.ToString());
    }

    public void ClearMetric(Puzzle puzzle, ScoreMetric scoreCategory)
    {
        Config.RemoveValue(string.Format(PuzzleScoreKey, puzzle.ID, (int) scoreCategory));
    }

    /// <summary>
    /// Removes only the three score entries; the solved flag from MarkSolved and the time and
    /// energy records stay.
    /// </summary>
    public void ClearAllMetrics(Puzzle puzzle)
    {
        ClearMetric(puzzle, ScoreMetric.Cycles);
        ClearMetric(puzzle, ScoreMetric.Size);
        ClearMetric(puzzle, ScoreMetric.Activity);
    }

    /// <summary>
    /// PacifistsOffer counts as solved whenever Orrery is, under the same experiment flag. Outside
    /// experiment mode the "True" flag from MarkSolved is enough; otherwise, or if that flag is
    /// absent, a puzzle is solved only when a Cycles score is stored.
    /// </summary>
    public bool IsSolved(Puzzle puzzle, bool experiment)
    {
        if (puzzle == Puzzles.PacifistsOffer && IsSolved(Puzzles.Orrery, experiment))
        {
            return true;
        }
        if (!experiment)
        {
            if (Config.GetValueAs<bool>(bool.TryParse, string.Format(PuzzleSolvedKey, puzzle.ID)).Else(false))
                return true;
        }
        return GetMetric(puzzle, ScoreMetric.Cycles).HasValue();
    }

    public Maybe<uint> GetUintRecord(Puzzle puzzle)
    {
        return Config.GetValueAs<uint>(uint.TryParse, string.Format(PuzzleMinTimeKey, puzzle.ID));
    }

    public void SetUintRecord(Puzzle puzzle, uint cycles)
    {
        Config.SetValue(string.Format(PuzzleMinTimeKey, puzzle.ID), cycles.ToString());
    }

    public Maybe<ulong> GetUlongRecord(Puzzle puzzle)
    {
        return Config.GetValueAs<ulong>(ulong.TryParse, string.Format(PuzzleMinEnergyKey, puzzle.ID));
    }

    public void SetUlongRecord(Puzzle puzzle, ulong energy)
    {
        Config.SetValue(string.Format(PuzzleMinEnergyKey, puzzle.ID), energy.ToString());
    }

    public void ClearUlongRecord(Puzzle puzzle)
    {
        Config.RemoveValue(string.Format(PuzzleMinEnergyKey, puzzle.ID));
    }

    /// <summary>
    /// Only ever writes true and has no clear counterpart, so once set the flag stays set.
    /// </summary>
    public void SetPairFlag(string achieveID, int difficulty)
    {
        Config.SetValue(string.Format(AchieveAcquired, achieveID, difficulty), true.ToString());
    }

    public bool GetPairFlag(string achieveID, int difficulty)
    {
        return Config.GetValueAs<bool>(Boolean.TryParse, String.Format(AchieveAcquired, achieveID, difficulty)).Else(false);
    }

    public string[] GetTags()
    {
        var tags = Config.GetValue(DifficultyCategoriesKey);
        // Entries are trimmed, so a stored "a, b" reads back as ["a", "b"].
        return !tags.HasValue() ? new string[0] : (from x in tags.GetValue().Split(',') select x.Trim()).ToArray();
    }

    public void SetTags(string[] value)
    {
        Config.SetValue(DifficultyCategoriesKey, string.Join(",", value));
    }

    /// <summary>
    /// The flag picks the key suffix, 0 for true and 1 for false, so the two lists for one category
    /// are kept apart; a stored "3,5" reads as [3, 5], and an entry int.Parse cannot read throws.
    /// </summary>
    public int[] GetIntList(string category, bool genericPuzzle)
    {
        string key = string.Format(CategoryPuzzlesKey, category, genericPuzzle ? 0 : 1);
        var list = Config.GetValue(key);
        if (!list.HasValue()) return new int[0];
        return (from n in list.GetValue().Split(',') select int.Parse(n)).ToArray();
    }

    public void SetIntList(string category, bool genericPuzzle, int[] value)
    {
        string key = string.Format(CategoryPuzzlesKey, category, genericPuzzle ? 0 : 1);
        Config.SetValue(key, string.Join(",", value.Select(n => n.ToString())));
    }

    public bool GetSoundEnabled()
    {
        return Config.GetValueAs<bool>(bool.TryParse, SoundEnabledKey).Else(false);
    }

    public void SetSoundEnabled(bool value)
    {
        Config.SetValue(SoundEnabledKey, value.ToString());
    }

    public bool GetMusicEnabled()
    {
        return Config.GetValueAs<bool>(bool.TryParse, MusicEnabledKey).Else(false);
    }

    public void SetMusicEnabled(bool value)
    {
        Config.SetValue(MusicEnabledKey, value.ToString());
    }

    public bool GetHintsEnabled()
    {
        return Config.GetValueAs<bool>(bool.TryParse, HintsEnabledKey).Else(false);
    }

    public void SetHintsEnabled(bool value)
    {
        Config.SetValue(HintsEnabledKey, value.ToString());
    }

    public bool GetTipsEnabled()
    {
        return Config.GetValueAs<bool>(bool.TryParse, TipsEnabledKey).Else(false);
    }

    public void SetTipsEnabled(bool value)
    {
        Config.SetValue(TipsEnabledKey, value.ToString());
    }

    public bool GetShowGrid()
    {
        return Config.GetValueAs<bool>(bool.TryParse, ShowGridKey).Else(false);
    }

    public void SetShowGrid(bool value)
    {
        Config.SetValue(ShowGridKey, value.ToString());
    }

    /// <summary>
    /// Unlike the other getters this returns the raw Maybe, so the caller decides what a missing
    /// note means.
    /// </summary>
    public Maybe<string> GetNote(Puzzle p)
    {
        return Config.GetValue(string.Format(NoteKey, p.ID));
    }

    public void SetNote(Puzzle p, string value)
    {
        Config.SetValue(string.Format(NoteKey, p.ID), value);
    }

    /// <summary>
    /// Falls back to "Player" when no name has been stored.
    /// </summary>
    public string GetName()
    {
        return Config.GetValue(NameKey).Else("Player");
    }

    public void SetName(string value)
    {
        Config.SetValue(NameKey, value);
    }

    public bool GetAutoSave()
    {
        return Config.GetValueAs<bool>(bool.TryParse, AutoSaveKey).Else(false);
    }

    public void SetAutoSave(bool value)
    {
        Config.SetValue(AutoSaveKey, value.ToString());
    }

	public int GetLevel()
	{
		// Reads 0 when no level is stored or the stored text does not parse.
		return Config.GetValueAs<int>(int.TryParse, LevelKey).Else(0);
	}
	
	public void SetLevel(int level)
	{
		Config.SetValue(LevelKey, level.ToString());
	}

    /// <summary>
    /// Entries are separated by ";" and each holds "long,int", so "100,2;200,3" gives two tuples.
    /// An entry without exactly two comma parts is skipped, which makes a missing key (read as the
    /// empty string) give an empty array.
    /// </summary>
    public System.Tuple<long, int>[] GetHistory()
    {
        var history = new List<System.Tuple<long, int>>();
        foreach (var line in Config.GetValue(HistoryKey).Else(string.Empty).Split(';'))
        {
            var parts = line.Split(',');
            if (parts.Length != 2) continue;
            history.Add(System.Tuple.Create(long.Parse(parts[0]), int.Parse(parts[1])));
        }
        return history.ToArray();
    }

    public void SetHistory(System.Tuple<long, int>[] value)
    {
        // Writes the same "long,int;long,int" layout that GetHistory parses.
        Config.SetValue(HistoryKey, string.Join(";", value.Select(item => $"{item.Item1},{item.Item2}")));
    }

    public bool IsVignetteFinished(string vignetteId, int conversation)
    {
        // Keyed per vignette and conversation number, and read as false until SetVignetteFinished
        // writes true for that pair.
        return Config.GetValueAs<bool>(bool.TryParse, string.Format(VignetteFinishedKey, vignetteId, conversation)).Else(false);
    }

    public void SetVignetteFinished(string vignetteId, int conversation)
    {
        Config.SetValue(string.Format(VignetteFinishedKey, vignetteId, conversation), true.ToString());
    }
}
