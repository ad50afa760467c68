using System;

/// <summary>
/// Hands each value it is given to whoever listens.
/// </summary>
public sealed class am<T>
{
    public event Action<T> Listeners;

    public void bnk(T value)
    {
        if (this.Listeners != null)
        {
            this.Listeners(value);
        }
    }
}
