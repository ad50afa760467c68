/*
 * Records finished puzzle scores and supplies per-metric score data for display. SaveScores copies
 * the three metrics onto the solution, keeps the lowest value per metric in the save file, and
 * uploads the new scores through the leaderboard clients. The constructor asks the leaderboard
 * client for the score distribution of every tracked puzzle and metric; the compressed reply fills
 * a key-to-text cache, and GetMetricScores turns matching cache entries into curves. Until the
 * reply has been processed the cache has no entries, so scores come back without curve data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zlib;

public sealed class ScoreManager
{
    /// <summary>
    /// Maps a GetScoreKey name to its "score,count,..." distribution text; only
    /// LeaderboardScoresRetrieved writes it.
    /// </summary>
    private Dictionary<string, string> SatisfyingPuzzleNumberDistributionText = new Dictionary<string, string>();

    public ScoreManager(
    )
    {
        Initialize();
    }

    public static readonly LocString ScoreLabel = LocalizationFactory.Make("MsgCrashSatisfyingMinimum", string.Empty);
    public static readonly LocString BestLabel = LocalizationFactory.Make("MsgCompleteInNFewerCycles", string.Empty);
    public static readonly LocString PlaceholderText = LocalizationFactory.Make("ClickForSolutions", string.Empty);

    /// <summary>
    /// Every loop over metrics in this class walks these three, so SaveScores needs a score for
    /// each.
    /// </summary>
    public static readonly ScoreMetric[] Metrics = new ScoreMetric[]
    {
        ScoreMetric.Cycles, ScoreMetric.Size, ScoreMetric.Activity
    };

    /// <summary>
    /// Includes the user ID, giving each player a separate leaderboard, while
    /// GetNumberOfPlayersLeaderboard's name is the same for every player.
    /// </summary>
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

    public void SaveScores(Solution bestSolution, Dictionary<ScoreMetric, int> scores, bool updateScores)
    {
        foreach (var scoreCategory in ScoreManager.Metrics)
        {
            int score;
            // Throws on the first missing metric, before any score is saved or uploaded.
            if (scores.TryGetValue(scoreCategory, out score))
            {
                bestSolution.Statistics[scoreCategory] = score;
                continue;
            }
            throw new InvalidStateException($"scores doesn't contain {scoreCategory}");
        }

        bestSolution.RebuildEnergySurvey();
        var puzzle = Puzzles.Has(bestSolution.GetPuzzle());
        if (updateScores && puzzle.Status != SolveStatus.None)
        {
            foreach (var scoreCategory in ScoreManager.Metrics)
            {
                // Keeps the lower value: a stored 40 and a new 55 keep 40, and with nothing stored
                // the int.MaxValue fallback makes the new score win.
                int best = Math.Min(scores[scoreCategory], GameLogic.Current.SaveFile.GetMetric(bestSolution.GetPuzzle(), scoreCategory).Else(int.MaxValue));
                GameLogic.Current.SaveFile.SetMetric(bestSolution.GetPuzzle(), scoreCategory, best);
            }

            var userLeaderboard = ScoreManager.GetCategoryDataLeaderboard(GameLogic.Current.SaveFile.GetUserId());
            var uploadedScores = new Dictionary<string, string>();
            foreach (var category in ScoreManager.Metrics)
            {
                // Uploads this run's scores, not the stored bests computed above.
                uploadedScores[GetScoreKey(bestSolution.GetPuzzle(), category)] =
                    scores[category].ToString();
            }

            GameLogic.Current.PastLeaderboardClient.SaveScores(userLeaderboard, uploadedScores, _ => { }, () => { });
            GameLogic.Current.StarryPastLeaderboardClient.SubmitScore(bestSolution.GetPuzzle().ID, scores[ScoreMetric.Cycles], scores[ScoreMetric.Size], scores[ScoreMetric.Activity]);
        }

        // Without updateScores, a tracked puzzle is only flagged solved and no metric is touched.
        if (!updateScores && puzzle.Status != SolveStatus.None)
        {
            GameLogic.Current.SaveFile.MarkSolved(bestSolution.GetPuzzle());
        }

        // Puzzles with status None never get metrics. Their puzzle.Record overwrites the stored uint
        // record every time.
        if (puzzle.Status == SolveStatus.None)
        {
            GameLogic.Current.SaveFile.SetUintRecord(bestSolution.GetPuzzle(), puzzle.Record);
        }
    }

    private string GetScoreKey(Puzzle puzzle, ScoreMetric category)
    {
        // Puzzle ID 12 with metric value 0 gives "12:0", and a variant "b" makes it "12:0:b"; the
        // same names key the uploads and the cache.
        var key = $"{puzzle.ID}:{(int)category}";
        Puzzles.Has(puzzle).Variant.IfSome(suffix => { key = $"{key}:{suffix}"; });
        return key;
    }

    /// <summary>
    /// Only puzzles with Normal or Production status get keys, so other puzzles never receive
    /// distribution data.
    /// </summary>
    private IEnumerable<string> GetScoreKeys()
    {
        foreach (var puzzle in Puzzles.All())
        {
            var status = Puzzles.Has(puzzle).Status;
            if (status == SolveStatus.Normal || status == SolveStatus.Production)
            {
                foreach (var category in ScoreManager.Metrics)
                {
                    yield return GetScoreKey(puzzle, category);
                }
            }
        }
    }

    public void RenewLeaderboardScores()
    {
        var leaderboard = GetNumberOfPlayersLeaderboard();
        var requestedKeys = new Dictionary<string, string>();
        foreach (var key in GetScoreKeys())
        {
            requestedKeys[key] = string.Empty;
        }

        // Sends each key with an empty value and registers LeaderboardScoresRetrieved as the
        // handler for the compressed reply.
        GameLogic.Current.PastLeaderboardClient.SaveScores(leaderboard, requestedKeys, LeaderboardScoresRetrieved, () => { });
    }

    public Dictionary<ScoreMetric, MetricScore> GetMetricScores(Puzzle puzzle,
        Maybe<Solution> solution)
    {
        var dictionary = new Dictionary<ScoreMetric, MetricScore>();
        foreach (var category in ScoreManager.Metrics)
        {
            dictionary[category] = GetMetricScore(puzzle, solution, category);
        }

        return dictionary;
    }

    private MetricScore GetMetricScore(Puzzle puzzle, Maybe<Solution> solution,
        ScoreMetric scoreCategory)
    {
        var metricScore = new MetricScore();
        metricScore.Category = scoreCategory;
        metricScore.Name = GetScoreKey(puzzle, scoreCategory);
        metricScore.AllScores = EmptyHolder.None;
        if (solution.HasValue())
        {
            // Result is filled only when a solution is given, and then from its statistics, null
            // when the metric is absent.
            metricScore.Result = DictionaryHelper.GetValueOrNull(solution.GetValue().Statistics, scoreCategory);
        }

        metricScore.Best = GameLogic.Current.SaveFile.GetMetric(puzzle, scoreCategory);
        // The text is "score,count,count,...". The first number becomes Score and the rest are
        // scaled by their maximum. For example, "50,2,4,1" gives Score 50 and Percentile [0.5, 1,
        // 0.25]. Any parse failure leaves AllScores as EmptyHolder.None.
        try
        {
            string distribution;
            if (SatisfyingPuzzleNumberDistributionText.TryGetValue(metricScore.Name, out distribution))
            {
                var numbers = distribution.Split(',').Select(s => int.Parse(s)).ToArray();
                if (numbers.Length >= 2)
                {
                    var list = numbers.Skip(1).Select(x => (float)x).ToList();
                    var maxCount = list.Max();
                    // When every count is zero this skips the division and the percentiles stay at
                    // zero.
                    if (maxCount > 0f)
                    {
                        for (var i = 0; i < list.Count; i++)
                        {
                            list[i] /= maxCount;
                        }
                    }

                    metricScore.AllScores = new CurveData { Score = numbers[0], Percentile = list.ToArray() };
                }
            }
        }
        catch (Exception)
        {
        }

        return metricScore;
    }

    /// <summary>
    /// The payload is zlib-compressed text with one "key:value" per line. Each line splits at its last
    /// colon, as keys hold colons too; lines without a colon are skipped, and a repeated key keeps
    /// its last value.
    /// </summary>
    private void LeaderboardScoresRetrieved(byte[] compressed)
    {
        var text = ZlibStream.UncompressString(compressed);
        foreach (var line in text.Split('\n'))
        {
            // The index is taken on the trimmed line, so both substrings must also use the trimmed
            // text; "12:0:b:50,2,4" stores "50,2,4" under "12:0:b".
            var colonIndex = line.Trim().LastIndexOf(':');
            if (colonIndex < 0) continue;
            SatisfyingPuzzleNumberDistributionText[line.Trim().Substring(0, colonIndex)] = line.Trim().Substring(colonIndex + 1);
        }
    }
}
