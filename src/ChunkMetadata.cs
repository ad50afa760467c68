/// <summary>
/// Metadata of a DataChunk.
/// </summary>
public sealed class ChunkMetadata
{
}
