/// <summary>
/// A link between a cell of HostA (IndexA) and a cell of HostB (IndexB). Each end has its number.
/// </summary>
public class SimHostLink
{
    public Index2 IndexA;

    public Index2 IndexB;

    /// <summary>
    /// Links run both ways, so None: Axis tells how a move goes.
    /// </summary>
    public LinkDirection Direction = LinkDirection.None;

    public Axis Axis;

    public bool IsSevered;

    public LinkCounter CounterA;

    public LinkCounter CounterB;

    public Vector2 OffsetA;

    public Vector2 OffsetB;

    public SimHost HostA;

    public SimHost HostB;

    public SimHostLink(SimHost hostA, Index2 indexA, int numberA, SimHost hostB, Index2 indexB, int numberB)
    {
        this.HostA = hostA;
        this.IndexA = indexA;
        this.CounterA = new LinkCounter(numberA);
        this.HostB = hostB;
        this.IndexB = indexB;
        this.CounterB = new LinkCounter(numberB);
        this.Axis = indexA.Y == indexB.Y ? Axis.Horizontal : Axis.Vertical;
    }

    /// <summary>
    /// HostA draws the link.
    /// </summary>
    public bool IsDrawnBy(SimHost host) => host == this.HostA;

    /// <summary>
    /// The way the link leaves the end at index towards the other end; None for a cell that is
    /// no end.
    /// </summary>
    public LinkDirection GetDirection(Index2 index)
    {
        Index2 other;
        if (index == this.IndexA)
        {
            other = this.IndexB;
        }
        else if (index == this.IndexB)
        {
            other = this.IndexA;
        }
        else
        {
            return LinkDirection.None;
        }

        if (other.X != index.X)
        {
            return other.X > index.X ? LinkDirection.Right : LinkDirection.Left;
        }
        if (other.Y != index.Y)
        {
            return other.Y > index.Y ? LinkDirection.Down : LinkDirection.Up;
        }
        return LinkDirection.None;
    }

    public SimHost GetOtherHost(SimHost host) => host == this.HostA ? this.HostB : this.HostA;
}
