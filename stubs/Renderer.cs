using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

/// <summary>
/// Stand-in for the low-level renderer: it draws nothing, so a read-back is blank. Image files are
/// decoded for real through ImageSharp.
/// </summary>
public static class Renderer
{
    public static void Present(WindowState window)
    {
    }

    public static void Clear(WindowState window, Color color)
    {
    }

    public static bool IsFlipped() => false;

    /// <summary>
    /// A blank image the size of the texture.
    /// </summary>
    public static PixelImage ReadPixels(Texture texture)
    {
        return new PixelImage(texture.PixelSize.X, texture.PixelSize.Y, new PackedColor[texture.PixelSize.X * texture.PixelSize.Y]);
    }

    public static void ClearTarget(RenderTarget target, Color color)
    {
    }

    /// <summary>
    /// Decodes the image file; premultiply scales each colour by its alpha.
    /// </summary>
    public static Maybe<PixelImage> LoadImage(string path, bool premultiply)
    {
        using (Image<Rgba32> image = Image.Load<Rgba32>(path))
        {
            var pixels = new PackedColor[image.Width * image.Height];
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    Rgba32 pixel = image[x, y];
                    int alpha = premultiply ? pixel.A : 255;
                    pixels[y * image.Width + x] = new PackedColor((byte)(pixel.R * alpha / 255), (byte)(pixel.G * alpha / 255), (byte)(pixel.B * alpha / 255), pixel.A);
                }
            }

            return new PixelImage(image.Width, image.Height, pixels);
        }
    }
}
