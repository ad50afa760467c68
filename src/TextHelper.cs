/// <summary>
/// Text helpers for the story screens.
/// </summary>
public static class TextHelper
{
    /// <summary>
    /// A name as its nameplate shows it, in capitals: "Isadora" gives "ISADORA".
    /// </summary>
    public static string FormatName(string name)
    {
        return name.ToUpperInvariant();
    }
}
