/// <summary>
/// Prepares text for drawing.
/// </summary>
public static class TextFormatter
{
    /// <summary>
    /// The text in Unicode normal form C, so a letter and its accent make one character.
    /// </summary>
    public static string Normalize(string text) => text.Normalize();
}
