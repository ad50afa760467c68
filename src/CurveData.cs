/// <summary>
/// A leaderboard distribution: the best score and the histogram counts scaled by their maximum.
/// </summary>
public class CurveData
{
    public int Score;

    public float[] Percentile;
}
