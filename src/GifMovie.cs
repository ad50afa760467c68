using System.Collections.Generic;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

/// <summary>
/// An animated .gif being recorded. Frames are kept until Finish writes the looping file to the
/// path, or Abort drops them.
/// </summary>
public class GifMovie
{
    private readonly string path;
    private readonly List<PixelImage> frames = new List<PixelImage>();
    private readonly List<int> delays = new List<int>();
    private int delay;

    /// <summary>
    /// The simulation slots of the puzzle do not change the file.
    /// </summary>
    public GifMovie(string path, int simulationSlots)
    {
        this.path = path;
    }

    /// <summary>
    /// Sets the delay, in milliseconds, of the frames added after this call.
    /// </summary>
    public void SetDelay(int milliseconds)
    {
        this.delay = milliseconds;
    }

    public void AddFrame(PixelImage frame)
    {
        this.frames.Add(frame);
        this.delays.Add(this.delay);
    }

    /// <summary>
    /// Writes the frames as a .gif that loops forever. A GIF delay counts hundredths of a second,
    /// so 33 ms becomes 3.
    /// </summary>
    public void Finish()
    {
        using (Image<Rgba32> image = Image.LoadPixelData(ToPixels(this.frames[0]), this.frames[0].Width(), this.frames[0].Height()))
        {
            image.Frames.RootFrame.Metadata.GetGifMetadata().FrameDelay = this.delays[0] / 10;
            for (int i = 1; i < this.frames.Count; i++)
            {
                image.Frames.AddFrame(ToPixels(this.frames[i])).Metadata.GetGifMetadata().FrameDelay = this.delays[i] / 10;
            }

            image.Metadata.GetGifMetadata().RepeatCount = 0;
            image.SaveAsGif(this.path);
        }
    }

    /// <summary>
    /// Drops the frames; no file is written.
    /// </summary>
    public void Abort()
    {
        this.frames.Clear();
        this.delays.Clear();
    }

    private static Rgba32[] ToPixels(PixelImage frame)
    {
        var pixels = new Rgba32[frame.Width() * frame.Height()];
        for (int y = 0; y < frame.Height(); y++)
        {
            for (int x = 0; x < frame.Width(); x++)
            {
                PackedColor color = frame.GetPixel(x, y);
                pixels[y * frame.Width() + x] = new Rgba32(color.R, color.G, color.B, color.A);
            }
        }

        return pixels;
    }
}
