/// <summary>
/// The state of a ShortArrayState: its source and a position in it.
/// </summary>
public sealed class ShortArrayPosition : SourceState
{
    public ShortArrayState Source;
    public int Index;
}
