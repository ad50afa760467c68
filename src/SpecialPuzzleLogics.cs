/// <summary>
/// Logic shared by the exas of special puzzles.
/// </summary>
public static class SpecialPuzzleLogics
{
    public static readonly WalkingBugLogic walkingBug = new WalkingBugLogic();
}
