using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zlib;

/// <summary>
/// Distribution text is keyed by GetScoreKey names and filled only through the
/// LeaderboardScoresRetrieved callback. Until that callback runs, lookups find nothing.
/// </summary>
public sealed class ScoreManager
{
    private Dictionary<string, string> SatisfyingPuzzleNumberDistributionText = new Dictionary<string, string>();

    public ScoreManager(
    )
    {
        Initialize();
    }

    public static readonly LocString ScoreLabel = LocalizationFactory.Make("MsgCrashSatisfyingMinimum", string.Empty);
    public static readonly LocString BestLabel = LocalizationFactory.Make("MsgCompleteInNFewerCycles", string.Empty);
    public static readonly LocString PlaceholderText = LocalizationFactory.Make("ClickForSolutions", string.Empty);

    public static readonly ScoreMetric[] Metrics = new ScoreMetric[]
    {
        ScoreMetric.Cycles, ScoreMetric.Size, ScoreMetric.Activity
    };

    private static string GetCategoryDataLeaderboard(string userId)
    {
        return string.Format("s_{0}_{1}_{2}_sol", AppInfo.Name, AppInfo.Version, userId);
    }

    private static string GetNumberOfPlayersLeaderboard()
    {
        return string.Format("s_{0}_{1}_s", AppInfo.Name, AppInfo.Version);
    }

    public void Initialize()
    {
        RenewLeaderboardScores();
    }

    /// <summary>
    /// Every metric in Metrics must be present in scores. A missing one throws
    /// InvalidStateException after earlier metrics were already copied onto bestSolution.
    /// </summary>
    public void SaveScores(Solution bestSolution, Dictionary<ScoreMetric, int> scores, bool updatePerks)
    {
        foreach (var scoreCategory in ScoreManager.Metrics)
        {
            int num;
            if (scores.TryGetValue(scoreCategory, out num))
            {
                bestSolution.Statistics[scoreCategory] = num;
                continue;
            }
            throw new InvalidStateException($"scores doesn't contain {scoreCategory}");
        }

        bestSolution.RebuildEnergySurvey();
        var q = Puzzles.Has(bestSolution.GetPuzzle());
        if (updatePerks && q.Status != SolveStatus.None)
        {
            foreach (var scoreCategory2 in ScoreManager.Metrics)
            {
                // Keeps the lower of the new and stored value. With nothing stored, int.MaxValue
                // lets the new score win. For example, new 40 against stored 35 keeps 35.
                int num2 = Math.Min(scores[scoreCategory2], GameLogic.Current.SaveFile.GetMetric(bestSolution.GetPuzzle(), scoreCategory2).Else(2147483647));
                GameLogic.Current.SaveFile.SetMetric(bestSolution.GetPuzzle(), scoreCategory2, num2);
            }

            var cdl = ScoreManager.GetCategoryDataLeaderboard(GameLogic.Current.SaveFile.GetUserId());
            var dictionary2 = new Dictionary<string, string>();
            foreach (var category in ScoreManager.Metrics)
            {
                // The upload carries the new scores as given, not the stored minimums.
                dictionary2[GetScoreKey(bestSolution.GetPuzzle(), category)] =
                    scores[category].ToString();
            }

            GameLogic.Current.PastLeaderboardClient.SaveScores(cdl, dictionary2, _ => { }, () => { });
            GameLogic.Current.StarryPastLeaderboardClient.SubmitScore(bestSolution.GetPuzzle().ID, scores[ScoreMetric.Cycles], scores[ScoreMetric.Size], scores[ScoreMetric.Activity]);
        }

        // Without updatePerks, a tracked puzzle is only flagged solved and no metric is touched.
        if (!updatePerks && q.Status != SolveStatus.None)
        {
            GameLogic.Current.SaveFile.MarkSolved(bestSolution.GetPuzzle());
        }

        // Puzzles with status None never get metrics. Their q.Record overwrites the stored uint
        // record every time.
        if (q.Status == SolveStatus.None)
        {
            GameLogic.Current.SaveFile.SetUintRecord(bestSolution.GetPuzzle(), q.Record);
        }
    }

    private string GetScoreKey(Puzzle puzzle, ScoreMetric category)
    {
        // The key is the puzzle ID and metric number, for example "12:0", with ":suffix" appended
        // when the puzzle has a variant.
        var str = $"{puzzle.ID}:{(int)category}";
        Puzzles.Has(puzzle).Variant.IfSome(suffix => { str = $"{str}:{suffix}"; });
        return str;
    }

    /// <summary>
    /// Only Normal and Production puzzles are listed, with one key per metric.
    /// </summary>
    private IEnumerable<string> GetPuzzlesInCategory()
    {
        foreach (var q in Puzzles.All())
        {
            var status = Puzzles.Has(q).Status;
            if (status == SolveStatus.Normal || status == SolveStatus.Production)
            {
                foreach (var category in ScoreManager.Metrics)
                {
                    yield return GetScoreKey(q, category);
                }
            }
        }
    }

    public void RenewLeaderboardScores()
    {
        var ctd = GetNumberOfPlayersLeaderboard();
        var d = new Dictionary<string, string>();
        foreach (var str2 in GetPuzzlesInCategory())
        {
            // Each key is sent with an empty value. The response bytes are handled by
            // LeaderboardScoresRetrieved.
            d[str2] = string.Empty;
        }

        GameLogic.Current.PastLeaderboardClient.SaveScores(ctd, d, LeaderboardScoresRetrieved, () => { });
    }

    public Dictionary<ScoreMetric, MetricScore> GetMetricScores(Puzzle puzzle,
        Maybe<Solution> solution)
    {
        var dictionary = new Dictionary<ScoreMetric, MetricScore>();
        foreach (var category in ScoreManager.Metrics)
        {
            dictionary[category] = GetScoreForSolutionsForGoalResults(puzzle, solution, category);
        }

        return dictionary;
    }

    private MetricScore GetScoreForSolutionsForGoalResults(Puzzle puzzle, Maybe<Solution> solution,
        ScoreMetric scoreCategory)
    {
        var g = new MetricScore();
        g.Category = scoreCategory;
        g.Name = GetScoreKey(puzzle, scoreCategory);
        g.AllScores = EmptyHolder.None;
        if (solution.HasValue())
        {
            g.Result = DictionaryHelper.GetValueOrNull(solution.GetValue().Statistics, scoreCategory);
        }

        g.Best = GameLogic.Current.SaveFile.GetMetric(puzzle, scoreCategory);
        // The text is "score,count,count,...". The first number becomes Score and the rest are
        // scaled by their maximum. For example, "50,2,4,1" gives Score 50 and Percentile [0.5, 1,
        // 0.25]. Any parse failure leaves AllScores as EmptyHolder.Empty.
        try
        {
            string str;
            if (SatisfyingPuzzleNumberDistributionText.TryGetValue(g.Name, out str))
            {
                var int2 = str.Split(',').Select(s => int.Parse(s)).ToArray();
                if (int2.Length >= 2)
                {
                    var list = int2.Skip(1).Select(x => (float)x).ToList();
                    var num = list.Max();
                    // All-zero counts are left at zero instead of being divided by zero.
                    if (num > 0f)
                    {
                        for (var i = 0; i < list.Count; i++)
                        {
                            list[i] /= num;
                        }
                    }

                    g.AllScores = new CurveData { Score = int2[0], Percentile = list.ToArray() };
                }
            }
        }
        catch (Exception)
        {
        }

        return g;
    }

    /// <summary>
    /// The payload is zlib-compressed text with one "key:value" per line. Each line splits at its last
    /// colon, as keys hold colons too; lines without a colon are skipped, and a repeated key keeps
    /// its last value.
    /// </summary>
    private void LeaderboardScoresRetrieved(byte[] ltd)
    {
        var b3 = ZlibStream.UncompressString(ltd);
        foreach (var t in b3.Split('\n'))
        {
            var split = t.Trim().LastIndexOf(':');
            if (split < 0) continue;
            SatisfyingPuzzleNumberDistributionText[t.Trim().Substring(0, split)] = t.Trim().Substring(split + 1);
        }
    }
}
