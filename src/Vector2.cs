/*
 * A two-dimensional float vector. As a struct, it is copied when passed, and every operator and
 * helper returns a new vector without changing the one it is called on. The arithmetic operators
 * feed the length, distance and normalizing helpers, and the rounding helpers turn positions into
 * whole or even coordinates or into grid indices.
 */
using System;

public struct Vector2
{
    public float X;
    public float Y;

    public Vector2(float x, float y)
    {
        this.X = x;
        this.Y = y;
    }

    public static Vector2 Zero
    {
        get { return new Vector2(0f, 0f); }
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);

    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);

    public static Vector2 operator -(Vector2 a) => new Vector2(-a.X, -a.Y);

    public static Vector2 operator *(Vector2 a, float b) => new Vector2(a.X * b, a.Y * b);

    /// <summary>
    /// Delegates to the vector-first form, so 2 * v and v * 2 give the same result.
    /// </summary>
    public static Vector2 operator *(float a, Vector2 b) => b * a;

    public static Vector2 operator /(Vector2 a, float b) => new Vector2(a.X / b, a.Y / b);

    /// <summary>
    /// Each coordinate rounded to the nearest even whole number.
    /// </summary>
    public Vector2 RoundedToEven() => new Vector2(2f * (float)Math.Round(this.X / 2f), 2f * (float)Math.Round(this.Y / 2f));

    /// <summary>
    /// Math.Round rounds halves to the even neighbour by default, so 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    public Vector2 Rounded() => new Vector2((float)Math.Round(this.X), (float)Math.Round(this.Y));

    /// <summary>
    /// Floors toward negative infinity, so (-0.5, 1.7) gives (-1, 1), whereas a plain int cast
    /// would give 0 for -0.5.
    /// </summary>
    public Index2 FlooredToInt() => new Index2((int)Math.Floor(this.X), (int)Math.Floor(this.Y));

    public float Length() => (float)Math.Sqrt(this.X * this.X + this.Y * this.Y);

    /// <summary>
    /// A zero vector has length 0, so each component becomes 0 / 0, which is NaN.
    /// </summary>
    public Vector2 Normalized() => this / this.Length();

    public Vector3 ToVector3(float z) => new Vector3(this.X, this.Y, z);

    public static float Dot(Vector2 a, Vector2 b) => a.X * b.X + a.Y * b.Y;

    public static float Distance(Vector2 a, Vector2 b) => (a - b).Length();
}
