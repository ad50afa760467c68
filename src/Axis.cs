/// <summary>
/// The grid axis a link runs along.
/// </summary>
public enum Axis
{
    Horizontal,
    Vertical
}
