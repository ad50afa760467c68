/// <summary>
/// A three-dimensional float vector; XY drops Z, and Cross((1,0,0), (0,1,0)) gives (0,0,1).
/// </summary>
public struct Vector3
{
    public float X;
    public float Y;
    public float Z;

    public Vector3(float x, float y, float z)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
    }

    public static Vector3 Zero
    {
        get { return new Vector3(0f, 0f, 0f); }
    }

    public Vector2 XY
    {
        get { return new Vector2(this.X, this.Y); }
    }

    public static Vector3 Cross(Vector3 a, Vector3 b)
    {
        return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    }
}
