using System.Numerics;

/// <summary>
/// A 4x4 transform for row vectors: a point is multiplied on the left, so in a * b, a applies
/// first.
/// </summary>
public struct Matrix4
{
    private Matrix4x4 value;

    public Matrix4(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
    {
        this.value = new Matrix4x4(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44);
    }

    private Matrix4(Matrix4x4 value)
    {
        this.value = value;
    }

    public static Matrix4 Identity()
    {
        return new Matrix4(Matrix4x4.Identity);
    }

    /// <summary>
    /// Maps 0..size onto -1..1; flipped turns y over.
    /// </summary>
    public static Matrix4 CreateProjection(Vector2 size, bool flipped)
    {
        return flipped
            ? new Matrix4(Matrix4x4.CreateOrthographicOffCenter(0f, size.X, size.Y, 0f, -1f, 1f))
            : new Matrix4(Matrix4x4.CreateOrthographicOffCenter(0f, size.X, 0f, size.Y, -1f, 1f));
    }

    public static Matrix4 CreateTranslation(Vector2 offset)
    {
        return new Matrix4(Matrix4x4.CreateTranslation(offset.X, offset.Y, 0f));
    }

    public static Matrix4 CreateScale(Vector3 scale)
    {
        return new Matrix4(Matrix4x4.CreateScale(scale.X, scale.Y, scale.Z));
    }

    /// <summary>
    /// Stretches the unit square to size and moves it to position.
    /// </summary>
    public static Matrix4 CreateSprite(Vector2 position, Vector2 size)
    {
        return CreateScale(new Vector3(size.X, size.Y, 1f)) * CreateTranslation(position);
    }

    /// <summary>
    /// Like CreateSprite, turned by angle radians around pivot, measured from the sprite's corner.
    /// </summary>
    public static Matrix4 CreateRotatedSprite(Vector2 position, Vector2 pivot, float angle, Vector2 size)
    {
        Matrix4 rotation = new Matrix4(Matrix4x4.CreateRotationZ(angle, new System.Numerics.Vector3(pivot.X, pivot.Y, 0f)));
        return CreateScale(new Vector3(size.X, size.Y, 1f)) * rotation * CreateTranslation(position);
    }

    public static Matrix4 operator *(Matrix4 a, Matrix4 b)
    {
        return new Matrix4(a.value * b.value);
    }

    public Vector3 Transform(Vector3 v)
    {
        System.Numerics.Vector3 result = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.X, v.Y, v.Z), this.value);
        return new Vector3(result.X, result.Y, result.Z);
    }
}
