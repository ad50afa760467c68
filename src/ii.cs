/// <summary>
/// The state of a ShortArrayState: its source and a position in it.
/// </summary>
public sealed class ii : qu
{
    public ShortArrayState dxj;
    public int dxk;
}
