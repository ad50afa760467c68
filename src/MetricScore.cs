/// <summary>
/// One metric of a puzzle as the scores show it: this solution's result, the player's best and the
/// leaderboard's distribution.
/// </summary>
public class MetricScore
{
    public ScoreMetric Category;

    public string Name;

    public Maybe<CurveData> AllScores;

    public int? Result;

    public Maybe<int> Best;
}
