using System;
using System.IO;
using System.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Webp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

public class GifRecorderTests
{
    [Fact]
    public void BakeWritesPaletteAndLookupTableForEachWebp()
    {
        string work = Directory.CreateTempSubdirectory().FullName;
        string folder = Path.Combine(work, @"C:\Users\Casey\OneDrive\Explorer\problems\Burbank\Burbank\vignettes");
        Directory.CreateDirectory(folder);
        // Scanned column by column: black, red, then green, blue.
        using (var image = new Image<Rgba32>(2, 2))
        {
            image[0, 0] = new Rgba32(0, 0, 0);
            image[0, 1] = new Rgba32(255, 0, 0);
            image[1, 0] = new Rgba32(0, 255, 0);
            image[1, 1] = new Rgba32(0, 0, 255);
            image.SaveAsWebp(Path.Combine(folder, "scene.webp"), new WebpEncoder { FileFormat = WebpFileFormatType.Lossless });
        }

        string before = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(work);
        try
        {
            GifRecorderScreen.BakeColorLookupTables();
        }
        finally
        {
            Directory.SetCurrentDirectory(before);
        }

        byte[] bytes = File.ReadAllBytes(Path.Combine(folder, "scene.gif"));
        Assert.Equal(new byte[] { 0, 0, 0, 255, 0, 0, 0, 255, 0, 0, 0, 255 }, bytes.Take(12).ToArray());
        Assert.All(bytes.Skip(12).Take(768 - 12), b => Assert.Equal(0, b));
        byte[] table = Ionic.Zlib.ZlibStream.UncompressBuffer(bytes.Skip(768).ToArray());
        Assert.Equal(2097152, table.Length);
        Assert.All(table, b => Assert.InRange(b, 0, 3));
        // Index x + 128 y + 16384 z, each axis in steps of two levels.
        Assert.Equal(0, table[0]);
        Assert.Equal(1, table[127]);
        Assert.Equal(2, table[127 * 128]);
        Assert.Equal(3, table[127 * 16384]);
    }
}
