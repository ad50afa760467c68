/// <summary>
/// The side of a host where its name label is drawn.
/// </summary>
public enum HostLabelSide
{
    None,
    Left,
    TopLeft,
    TopRight,
    Right
}
