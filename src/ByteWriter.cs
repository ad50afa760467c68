/*
 * Buffers values in memory through one BinaryWriter over a MemoryStream; nothing reaches a file.
 * ToArray copies out everything written so far, and writing may go on after it.
 */
using System.IO;

/// <summary>
/// Writes values as little-endian bytes; ByteReader reads them back.
/// </summary>
public sealed class ByteWriter
{
    private readonly MemoryStream stream = new MemoryStream();
    private readonly BinaryWriter writer;

    public ByteWriter()
    {
        this.writer = new BinaryWriter(this.stream);
    }

    public void WriteByte(byte value) => this.writer.Write(value);

    public void WriteShort(short value) => this.writer.Write(value);

    public void WriteInt(int value) => this.writer.Write(value);

    public void WriteULong(ulong value) => this.writer.Write(value);

    public void WriteFloat(float value) => this.writer.Write(value);

    /// <summary>
    /// Strings carry BinaryWriter's 7-bit encoded length prefix, which ByteReader.ReadString
    /// expects.
    /// </summary>
    public void WriteString(string value) => this.writer.Write(value);

    public byte[] ToArray()
    {
        // Pushes any bytes the BinaryWriter still holds into the stream before copying it.
        this.writer.Flush();
        return this.stream.ToArray();
    }
}
