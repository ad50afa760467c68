using System;

/// <summary>
/// Hands each value it is given to whoever listens.
/// </summary>
public sealed class EventPool<T>
{
    public event Action<T> Listeners;

    public void Raise(T value)
    {
        if (this.Listeners != null)
        {
            this.Listeners(value);
        }
    }
}
