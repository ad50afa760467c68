/// <summary>
/// The kind of a puzzle.
/// </summary>
public enum PuzzleType
{
    Normal,
    Freeform,
    Battle
}
