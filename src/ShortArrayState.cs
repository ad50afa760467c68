public sealed class ShortArrayState : StateSource
{
    public short[] Values;

    public ShortArrayState()
    {
    }

    public override qu CreateState()
    {
        ii state = new ii();
        state.dxj = this;
        state.dxk = 0;
        return state;
    }
}
