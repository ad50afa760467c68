/*
 * Builds a throwaway folder holding a solutions folder with the sample solution and a save file
 * whose GifDirectory names an output folder, then drives GifRecorderScreen by calling Draw
 * directly rather than through GameLogic.Frame. The written gif is decoded with ImageSharp to
 * check its name, frame delays, size and loop count. The bake test puts a WebP in a vignettes
 * folder and reads the .gif table that BakeColorLookupTables writes next to it. Dispose deletes
 * the whole folder, so nothing outlives a test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SDL2;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Webp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

/// <summary>
/// GifRecorderScreen recording the sample solution of puzzle 1, and its colour lookup tables.
/// </summary>
public class GifRecorderTests : IDisposable
{
    /// <summary>
    /// The header's Cycles, Size and Activity values, 9, 14 and 3, reappear in the expected file
    /// name.
    /// </summary>
    private const string SampleSolution = "Puzzle = 1\nCycles = 9\nSize = 14\nActivity = 3\nExa = XA\nLINK 800\nGRAB 200\nCOPY F M\nCOPY F M\nCOPY F M\nHALT\n"
        + "Exa = XB\nGRAB 300\nCOPY M F\nCOPY M F\nCOPY M F\nLINK 800\nLINK 800\nDROP\nHALT\n";

    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    private string Output => Path.Combine(this.folder, "gifs");

    private GameLogic game;

    public void Dispose()
    {
        Directory.Delete(this.folder, true);
    }

    /// <summary>
    /// The start of the gif command, with the save file pointing GifDirectory at a folder of its own.
    /// </summary>
    private GifRecorderScreen Open()
    {
        // Every file is written before SaveData and SolutionManager.Get read them, and the static
        // SolutionManager.Folder is set again for each test.
        Directory.CreateDirectory(this.Output);
        Directory.CreateDirectory(Path.Combine(this.folder, "solutions"));
        File.WriteAllText(Path.Combine(this.folder, "solutions", "1.txt"), SampleSolution);
        File.WriteAllText(Path.Combine(this.folder, "save.cfg"), "GifDirectory=" + this.Output + "\n");
        SolutionManager.Folder = Path.Combine(this.folder, "solutions");
        this.game = new GameLogic(new WindowState(IntPtr.Zero, IntPtr.Zero), new SaveData(Path.Combine(this.folder, "save.cfg")));
        var screen = new GifRecorderScreen(SolutionManager.Get(1), 0);
        this.game.EnqueueScreen(screen);
        return screen;
    }

    [Fact]
    public void RecordingTheSampleSolutionWritesOneFramePerDrawUntilTheRunEnds()
    {
        // The two times bracket the moment the recording is named, since its name carries a
        // timestamp to the second.
        DateTime before = DateTime.Now;
        GifRecorderScreen screen = this.Open();
        DateTime after = DateTime.Now;
        int drawn = 0;
        // Draws until the first file appears; the cap of 1000 keeps a recording that never ends
        // from hanging the test.
        while (Directory.GetFiles(this.Output).Length == 0 && drawn < 1000)
        {
            screen.Draw(0f);
            drawn++;
        }

        // Frames drawn after the end add nothing.
        screen.Draw(0f);
        screen.Draw(0f);
        string file = Assert.Single(Directory.GetFiles(this.Output));
        var names = new List<string>();
        // Every second from one before to one after the bracket is a candidate name; the day is
        // written without a leading zero.
        for (DateTime time = before.AddSeconds(-1); time <= after.AddSeconds(1); time = time.AddSeconds(1))
        {
            names.Add(string.Format("civilinspect '{0}' 'Sample Network' ({1}~9~14~3).gif", AppInfo.Username, time.ToString("yyyy-MM-d HH-mm-ss")));
        }

        Assert.Contains(Path.GetFileName(file), names);
        using (Image<Rgba32> gif = Image.Load<Rgba32>(file))
        {
            // 33 ms a frame, and 90 ms for the last, in hundredths of a second.
            IEnumerable<int> delays = Enumerable.Range(0, gif.Frames.Count).Select(i => gif.Frames[i].Metadata.GetGifMetadata().FrameDelay);
            Assert.True(drawn > 10);
            // One frame per Draw call up to and including the one that wrote the file: drawn - 1
            // frames of 3 and a final 9.
            Assert.Equal(Enumerable.Repeat(3, drawn - 1).Append(9), delays);
            Assert.Equal(new Size(800, 560), gif.Size());
            // A gif repeat count of 0 makes it loop forever.
            Assert.Equal(0, gif.Metadata.GetGifMetadata().RepeatCount);
        }

        // Closing a finished recording keeps its file.
        this.game.Window.PressedKeys.Add(SDL.SDL_Keycode.SDLK_ESCAPE);
        screen.Draw(0f);
        // Escape after the end closes the screen and leaves the file in place.
        Assert.Empty(this.game.Screens);
        Assert.True(File.Exists(file));
    }

    [Theory]
    [InlineData(true, 0f, 0f, true)]
    [InlineData(false, 1700f, 520f, true)]
    [InlineData(false, 1600f, 520f, false)]
    public void EscapeOrTheButtonBeforeTheEndClosesWithoutAFile(bool escape, float x, float y, bool closes)
    {
        GifRecorderScreen screen = this.Open();
        screen.Draw(0f);
        screen.Draw(0f);
        if (escape)
        {
            this.game.Window.PressedKeys.Add(SDL.SDL_Keycode.SDLK_ESCAPE);
        }
        else
        {
            // The button's box runs from (1678, 509) to (2154, 589) in game space.
            this.game.Window.CursorPosition = new Vector2(x, y);
            this.game.Window.PressedButtons.Add(InputButton.Left);
        }

        screen.Draw(0f);
        Assert.Equal(closes ? 0 : 1, this.game.Screens.Count);
        // The run has not ended after two draws, so in every case no file is written.
        Assert.Empty(Directory.GetFiles(this.Output));
    }

    [Fact]
    public void BakeWritesPaletteAndLookupTableForEachWebp()
    {
        string vignettes = Path.Combine(this.folder, @"C:\Users\Casey\OneDrive\Explorer\problems\Burbank\Burbank\vignettes");
        // The WebP goes into the folder whose .gif result is read back below.
        Directory.CreateDirectory(vignettes);
        // 256 colours, scanned column by column: the colour at (i, j) is palette entry 16 i + j.
        using (var image = new Image<Rgba32>(16, 16))
        {
            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    // Red 16 i and green 16 j make all 256 pixels distinct, so each becomes its
                    // own palette entry.
                    image[i, j] = new Rgba32((byte)(16 * i), (byte)(16 * j), 0);
                }
            }
            // Lossless encoding keeps the colours exact, so the palette bytes can be checked.
            image.SaveAsWebp(Path.Combine(vignettes, "scene.webp"), new WebpEncoder { FileFormat = WebpFileFormatType.Lossless });
        }

        string before = Directory.GetCurrentDirectory();
        // The bake runs with the temporary folder as the current directory, and the old directory
        // comes back even if it throws.
        Directory.SetCurrentDirectory(this.folder);
        try
        {
            GifRecorderScreen.BakeColorLookupTables();
        }
        finally
        {
            Directory.SetCurrentDirectory(before);
        }

        byte[] bytes = File.ReadAllBytes(Path.Combine(vignettes, "scene.gif"));
        // The file starts with a 768-byte palette of 256 RGB triples: entry 0 is (0, 0, 0) and
        // entry 1 is (0, 16, 0), the pixel below it in column 0.
        Assert.Equal(new byte[] { 0, 0, 0, 0, 16, 0 }, bytes.Take(6).ToArray());
        // Bytes 765 to 767 hold entry 255, the pixel at (15, 15), which is (240, 240, 0).
        Assert.Equal(new byte[] { 240, 240, 0 }, bytes.Skip(765).Take(3).ToArray());
        byte[] table = Ionic.Zlib.ZlibStream.UncompressBuffer(bytes.Skip(768).ToArray());
        // After the palette comes a zlib stream of 128 × 128 × 128 = 2097152 one-byte palette
        // indices.
        Assert.Equal(2097152, table.Length);
        // Index x + 128 y + 16384 z, each axis in steps of two levels, x red; the last entry counts.
        Assert.Equal(0, table[0]);
        // y = 8 is green 16, palette entry 1; x = 8 is red 16, entry 16; x = y = 120 is red and
        // green 240, entry 255.
        Assert.Equal(1, table[8 * 128]);
        Assert.Equal(16, table[8]);
        Assert.Equal(255, table[120 + 120 * 128]);
    }
}
