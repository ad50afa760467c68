/// <summary>
/// The side an exa or file belongs to.
/// </summary>
public enum Team
{
    Red,
    Blue,
    Neutral
}
