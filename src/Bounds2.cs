/// <summary>
/// A rectangle from Min to Max, with y pointing up.
/// </summary>
public struct Bounds2
{
    public Vector2 Min;
    public Vector2 Max;

    public float Width => this.Max.X - this.Min.X;

    public float Height => this.Max.Y - this.Min.Y;

    public Vector2 Size => this.Max - this.Min;

    public Vector2 Center => (this.Min + this.Max) / 2f;

    public Vector2 BottomLeft => this.Min;

    public static Bounds2 WithSize(float x, float y, float width, float height)
    {
        return WithSize(new Vector2(x, y), new Vector2(width, height));
    }

    public static Bounds2 WithSize(Vector2 position, Vector2 size)
    {
        return new Bounds2 { Min = position, Max = position + size };
    }

    public Bounds2 Translated(Vector2 offset)
    {
        return new Bounds2 { Min = this.Min + offset, Max = this.Max + offset };
    }

    /// <summary>
    /// Min is inside and Max is outside.
    /// </summary>
    public bool Contains(Vector2 point)
    {
        return point.X >= this.Min.X && point.X < this.Max.X && point.Y >= this.Min.Y && point.Y < this.Max.Y;
    }

    /// <summary>
    /// Where an item of the given size goes to be centred in these bounds.
    /// </summary>
    public Vector2 GetPositionForCentering(Vector2 size)
    {
        return this.Center - size / 2f;
    }

    public Bounds2 Expanded(float x, float y)
    {
        return this.Expanded(x, x, y, y);
    }

    public Bounds2 Expanded(float left, float right, float bottom, float top)
    {
        return new Bounds2 { Min = this.Min - new Vector2(left, bottom), Max = this.Max + new Vector2(right, top) };
    }

    /// <summary>
    /// The middle of the given edge.
    /// </summary>
    public Vector2 GetEdgePosition(Direction edge)
    {
        return new Vector2(this.Center.X, this.Max.Y);
    }
}
