/// <summary>
/// A colour with one byte a channel.
/// </summary>
public struct PackedColor
{
    public byte R;
    public byte G;
    public byte B;
    public byte A;

    public PackedColor(byte r, byte g, byte b, byte a)
    {
        this.R = r;
        this.G = g;
        this.B = b;
        this.A = a;
    }
}
