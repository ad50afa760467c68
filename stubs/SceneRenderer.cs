/// <summary>
/// Stand-in for the renderer's drawing calls: nothing is drawn. Text is measured from its length
/// and the font's size, so layout code gets sizes.
/// </summary>
public static class SceneRenderer
{
    private static readonly RenderState SharedState = new RenderState();

    /// <summary>
    /// The one render state that every screen changes.
    /// </summary>
    public static RenderState State() => SharedState;

    public static void DrawTextureInBounds(Texture texture, Color color, Bounds2 bounds)
    {
    }

    public static void Draw(Texture texture, Vector2 position)
    {
    }

    public static void DrawTextureColored(Texture texture, Color color, Vector2 position)
    {
    }

    public static void DrawScaled(Texture texture, Color color, Vector2 position, Vector2 size)
    {
    }

    public static void DrawWithModes(Texture texture, Color color, Vector2 position, BlendMode blend, SamplerState sampler)
    {
    }

    public static void DrawTextureRegion(Texture texture, Color color, Vector2 position, Vector2 size, Bounds2 uv, BlendMode blend, SamplerState sampler)
    {
    }

    public static void DrawTransformed(Texture texture, Color color, Matrix4 transform)
    {
    }

    public static void DrawQuad(Color color, Bounds2 bounds)
    {
    }

    public static void DrawQuad(Texture texture, MeshVertex a, MeshVertex b, MeshVertex c, MeshVertex d)
    {
    }

    /// <summary>
    /// One line of text, each character half the font's size wide and the line the font's size
    /// high, times scale. The line hangs below position and starts at, is centred on or ends at
    /// position.X by the alignment.
    /// </summary>
    public static Bounds2 MeasureText(string text, Vector2 position, TextFont font, TextAlignment alignment, float scale, float lineSpacing, float maxWidth, float maxHeight)
    {
        var size = new Vector2(text.Length * font.Size * 0.5f * scale, font.Size * scale);
        float left = position.X;
        if (alignment == TextAlignment.Center)
        {
            left -= size.X / 2f;
        }
        else if (alignment == TextAlignment.Right)
        {
            left -= size.X;
        }

        return Bounds2.WithSize(new Vector2(left, position.Y - size.Y), size);
    }

    public static void DrawText(string text, Vector2 position, TextFont font, Color color, TextAlignment alignment, float scale, float lineSpacing, float maxWidth, float maxHeight, int a, Color outline, int maxCharacters, Matrix4? transform, float b, Color shadow, bool c, bool d)
    {
    }

    public static void DrawTransformedText(string text, Vector2 position, TextFont font, Color color, TextAlignment alignment, float scale, float lineSpacing, float maxWidth, float maxHeight, int a, Color outline, int maxCharacters, Matrix4 transform, float b, Color shadow, bool c, bool d)
    {
    }

    public static void DrawTypedText(string text, Vector2 position, TextFont font, Color color, TextAlignment alignment, float scale, float lineSpacing, float maxWidth, float maxHeight, int a, Color outline, int maxCharacters)
    {
    }
}
