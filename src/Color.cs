/// <summary>
/// A colour with float channels from 0 to 1.
/// </summary>
public struct Color
{
    public float R;
    public float G;
    public float B;
    public float A;

    public Color(float r, float g, float b, float a)
    {
        this.R = r;
        this.G = g;
        this.B = b;
        this.A = a;
    }

    public static Color White => new Color(1f, 1f, 1f, 1f);

    public static Color Black => new Color(0f, 0f, 0f, 1f);

    public static Color Transparent => new Color(0f, 0f, 0f, 0f);

    public static Color Red => new Color(1f, 0f, 0f, 1f);

    /// <summary>
    /// 0xRRGGBB, opaque.
    /// </summary>
    public static Color FromHex(int rgb)
    {
        // Shifts out each byte, so 0xFF8000 gives R 1, G 128/255 (about 0.5) and B 0. The top byte
        // is masked away and alpha is always 1.
        return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
    }

    public static Color Lerp(Color a, Color b, float t)
    {
        // t is not clamped, so values outside 0 to 1 extrapolate past a or b.
        return new Color(a.R + (b.R - a.R) * t, a.G + (b.G - a.G) * t, a.B + (b.B - a.B) * t, a.A + (b.A - a.A) * t);
    }

    public Color WithAlpha(float alpha)
    {
        return new Color(this.R, this.G, this.B, alpha);
    }

    public Color WithPremultipliedAlpha()
    {
        // Scales the colour channels by alpha: (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0, 0.5).
        return new Color(this.R * this.A, this.G * this.A, this.B * this.A, this.A);
    }

    public PackedColor Packed()
    {
        return new PackedColor(ToByte(this.R), ToByte(this.G), ToByte(this.B), ToByte(this.A));
    }

    private static byte ToByte(float channel)
    {
        // Clamps before scaling, so out-of-range channels saturate at 0 or 255. A channel of 0.5
        // gives Round(127.5) = 128, since Math.Round rounds halves to even.
        return (byte)System.Math.Round(Utility.Clamp01(channel) * 255f);
    }
}
