/// <summary>
/// A cell of the grid.
/// </summary>
public struct Index2
{
    public int X;
    public int Y;

    public Index2(int x, int y)
    {
        this.X = x;
        this.Y = y;
    }

    public static Index2 Zero
    {
        get { return new Index2(0, 0); }
    }

    public static Index2 operator +(Index2 a, Index2 b) => new Index2(a.X + b.X, a.Y + b.Y);

    public static Index2 operator *(Index2 a, int b) => new Index2(a.X * b, a.Y * b);

    /// <summary>
    /// Integer division truncates toward zero on each axis: (-3, 5) / 2 is (-1, 2).
    /// </summary>
    public static Index2 operator /(Index2 a, int b) => new Index2(a.X / b, a.Y / b);

    public static bool operator ==(Index2 a, Index2 b) => a.X == b.X && a.Y == b.Y;

    public static bool operator !=(Index2 a, Index2 b) => !(a == b);

    /// <summary>
    /// Only a boxed Index2 can be equal; any other object, null included, gives false.
    /// </summary>
    public override bool Equals(object obj) => obj is Index2 && (Index2)obj == this;

    /// <summary>
    /// Multiplying X by 397 before the XOR keeps (1, 2) and (2, 1) from sharing a hash.
    /// </summary>
    public override int GetHashCode() => (this.X * 397) ^ this.Y;

    public Vector2 ToVector2() => new Vector2(this.X, this.Y);
}
