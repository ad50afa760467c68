/// <summary>
/// The way a link leaves one of its ends, in grid terms: Right is +X, Down is +Y.
/// </summary>
public enum LinkDirection
{
    None,
    Right,
    Left,
    Down,
    Up
}
