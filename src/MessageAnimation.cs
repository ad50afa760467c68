/// <summary>
/// A value travelling over M from one exa to another; Time runs while it is drawn.
/// </summary>
public class MessageAnimation
{
    public Index2 FromIndex;

    public Index2 ToIndex;

    public SimExa From;

    public SimExa To;

    public ExaValue FromMessage;

    public float Time;
}
