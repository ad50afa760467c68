public sealed class DataChunk
{
	public na Metadata;
	public hp Body;
	public uint Sequence;
	public byte[] Bytes;
}
