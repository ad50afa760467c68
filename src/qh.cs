using System.IO;

/// <summary>
/// Writes values as little-endian bytes; fo reads them back.
/// </summary>
public sealed class qh
{
    private readonly MemoryStream stream = new MemoryStream();
    private readonly BinaryWriter writer;

    public qh()
    {
        this.writer = new BinaryWriter(this.stream);
    }

    public void fpb(byte value) => this.writer.Write(value);

    public void fpf(short value) => this.writer.Write(value);

    public void fpg(int value) => this.writer.Write(value);

    public void fpj(ulong value) => this.writer.Write(value);

    public void fpl(float value) => this.writer.Write(value);

    public void fpm(string value) => this.writer.Write(value);

    public byte[] fpd()
    {
        this.writer.Flush();
        return this.stream.ToArray();
    }
}
