/// <summary>
/// How a puzzle is tracked: None keeps only a record, Normal and Production have leaderboards.
/// </summary>
public enum SolveStatus
{
    None,
    Normal,
    Production
}
