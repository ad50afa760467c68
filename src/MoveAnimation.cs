/// <summary>
/// The trail of an exa's move through the cells in Indexes; Time runs while it is drawn.
/// </summary>
public class MoveAnimation
{
    public Index2[] Indexes;

    public float Time;
}
