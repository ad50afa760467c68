using System;

/// <summary>
/// Stand-in for the renderer's stack of targets: nothing is drawn, so pushing and clearing change
/// nothing.
/// </summary>
public static class RenderStack
{
    /// <summary>
    /// Disposing the result pops the target again.
    /// </summary>
    public static IDisposable Push(RenderTarget target, Matrix4 projection, Matrix4 view) => new RenderStackEntry();

    public static IDisposable Push(RenderTarget target) => new RenderStackEntry();

    public static void Clear(Color color)
    {
    }
}
