using System;

/// <summary>
/// The game's source of random numbers.
/// </summary>
public sealed class GameRandom
{
    private readonly Random random = new Random();

    public float Range(float min, float max)
    {
        return min + (float)this.random.NextDouble() * (max - min);
    }

    /// <summary>
    /// From min up to max, max excluded.
    /// </summary>
    public int Range(int min, int max)
    {
        return this.random.Next(min, max);
    }

    /// <summary>
    /// True with the given probability; 1 or more is always true.
    /// </summary>
    public bool Chance(float probability)
    {
        return this.random.NextDouble() < probability;
    }
}
