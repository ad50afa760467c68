using System;

/// <summary>
/// Stand-in for a pushed render target: what RenderStack.Push returns. Popping it undoes nothing,
/// as nothing was drawn.
/// </summary>
public sealed class RenderStackEntry : IDisposable
{
    public void Dispose()
    {
    }
}
