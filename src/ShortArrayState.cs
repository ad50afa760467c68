/// <summary>
/// Holds short values and, per call, hands out a new position on this source at index 0.
/// </summary>
public sealed class ShortArrayState : StateSource
{
    public short[] Values;

    public ShortArrayState()
    {
    }

    public override SourceState CreateState()
    {
        ShortArrayPosition state = new ShortArrayPosition();
        state.Source = this;
        state.Index = 0;
        return state;
    }
}
