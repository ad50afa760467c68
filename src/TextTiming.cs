/// <summary>
/// How fast text is typed out, and the colours and transform that text is drawn with.
/// </summary>
public static class TextTiming
{
    public static float SecondsPerCharacter = 0.02f;

    /// <summary>
    /// Null: text is drawn without a transform.
    /// </summary>
    public static Matrix4? DefaultTransform = null;

    public static Color HighlightColor = Color.FromHex(0xF2B84B);

    public static Color HeadlineColor = Color.FromHex(0xE6E4EE);
}
