/*
 * Range2 marks a half-open rectangle of cells. Size is End minus Start, and Indexes walks the
 * cells column by column, x outer and y inner.
 */
using System.Collections.Generic;

/// <summary>
/// A rectangle of grid cells from Start up to End, End exclusive.
/// </summary>
public struct Range2
{
    public Range2(Index2 start, Index2 end)
    {
        this.Start = start;
        this.End = end;
    }

    public Index2 Start { get; }

    public Index2 End { get; }

    public Index2 Size
    {
        get { return new Index2(this.End.X - this.Start.X, this.End.Y - this.Start.Y); }
    }

    public IEnumerable<Index2> Indexes
    {
        get
        {
            // Start (0,0) and End (2,2) yield (0,0), (0,1), (1,0), (1,1); an End not past Start
            // yields nothing.
            for (int x = this.Start.X; x < this.End.X; x++)
            {
                for (int y = this.Start.Y; y < this.End.Y; y++)
                {
                    yield return new Index2(x, y);
                }
            }
        }
    }
}
