using System.IO;

/// <summary>
/// Reads the values that qh wrote, in the same order.
/// </summary>
public sealed class fo
{
    private readonly BinaryReader reader;

    public fo(byte[] data)
    {
        this.reader = new BinaryReader(new MemoryStream(data));
    }

    public byte dih() => this.reader.ReadByte();

    public short dij() => this.reader.ReadInt16();

    public int dik() => this.reader.ReadInt32();

    public ulong din() => this.reader.ReadUInt64();

    public float dip() => this.reader.ReadSingle();

    public string diq() => this.reader.ReadString();
}
