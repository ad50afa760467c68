/// <summary>
/// Stand-in for the renderer's texture: a blank placeholder that only knows its size.
/// </summary>
public class Texture
{
    public Vector2 Size;
    public Vector2 Offset;
    public Index2 PixelSize;
    public Vector2 Pivot;

    public Texture(int width, int height)
    {
        this.PixelSize = new Index2(width, height);
        this.Size = new Vector2(width, height);
    }

    public float GetWidth() => this.Size.X;

    public float Height() => this.Size.Y;
}
