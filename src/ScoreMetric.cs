/// <summary>
/// The measures of a solution; lower is better.
/// </summary>
public enum ScoreMetric
{
    Cycles,
    Size,
    Activity
}
