/// <summary>
/// Holds a chunk's metadata, body, sequence number and raw bytes.
/// </summary>
public sealed class DataChunk
{
	public ChunkMetadata Metadata;
	public ChunkBody Body;
	public uint Sequence;
	public byte[] Bytes;
}
