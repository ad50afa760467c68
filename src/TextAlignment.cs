/// <summary>
/// Places text at the left, centre or right of its space.
/// </summary>
public enum TextAlignment
{
    Left,
    Center,
    Right
}
