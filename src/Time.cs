using System;

/// <summary>
/// A point in time, or the span between two of them.
/// </summary>
public struct Time
{
    private readonly long ticks;

    private Time(long ticks)
    {
        this.ticks = ticks;
    }

    public static Time MinValue => new Time(DateTime.MinValue.Ticks);

    public static Time Now()
    {
        return new Time(DateTime.UtcNow.Ticks);
    }

    public static Time operator -(Time a, Time b)
    {
        return new Time(a.ticks - b.ticks);
    }

    public float TotalSeconds()
    {
        return (float)this.ticks / TimeSpan.TicksPerSecond;
    }
}
