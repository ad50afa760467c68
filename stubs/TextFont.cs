/// <summary>
/// Stand-in for a font: it has a size and no glyphs.
/// </summary>
public sealed class TextFont
{
    public readonly float Size;

    public TextFont(float size)
    {
        this.Size = size;
    }
}
