/// <summary>
/// Body of a DataChunk.
/// </summary>
public sealed class ChunkBody
{
}
