/// <summary>
/// The kind of a campaign item.
/// </summary>
public enum ItemKind
{
    Vignette
}
