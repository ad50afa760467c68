/// <summary>
/// Team helpers.
/// </summary>
public static class TeamHelper
{
    /// <summary>
    /// Red and Blue oppose each other; Neutral has no opponent and gives Neutral.
    /// </summary>
    public static Team GetOpponent(Team team)
    {
        switch (team)
        {
            case Team.Red:
                return Team.Blue;
            case Team.Blue:
                return Team.Red;
            default:
                return Team.Neutral;
        }
    }
}
