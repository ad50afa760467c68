/// <summary>
/// A plain pixel buffer, row by row from the top.
/// </summary>
public class PixelImage
{
    private readonly int width;
    private readonly int height;
    private readonly PackedColor[] pixels;

    public PixelImage(int width, int height, PackedColor[] pixels)
    {
        this.width = width;
        this.height = height;
        this.pixels = pixels;
    }

    public int Width() => this.width;

    public int Height() => this.height;

    public PackedColor GetPixel(int x, int y) => this.pixels[y * this.width + x];
}
