using System.IO;

/// <summary>
/// Reads the values that ByteWriter wrote, in the same order.
/// </summary>
public sealed class ByteReader
{
    private readonly BinaryReader reader;

    public ByteReader(byte[] data)
    {
        this.reader = new BinaryReader(new MemoryStream(data));
    }

    public byte ReadByte() => this.reader.ReadByte();

    public short ReadShort() => this.reader.ReadInt16();

    public int ReadInt() => this.reader.ReadInt32();

    public ulong ReadULong() => this.reader.ReadUInt64();

    public float ReadFloat() => this.reader.ReadSingle();

    public string ReadString() => this.reader.ReadString();
}
