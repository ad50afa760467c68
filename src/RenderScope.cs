/// <summary>
/// Scope flags and offset that a child copies from its parent; a root scope starts with every flag
/// false and a zero offset. A full restriction hides, disables, makes unselectable and pauses the
/// scope, and lifting it falls back to the parent's values. A partial restriction changes only
/// enabled and paused. Both restriction methods need a non-null parent. Disposing pops the input
/// scope.
/// </summary>
public sealed class RenderScope : System.IDisposable
{
    public readonly RenderScope Parent;
    public WindowState Owner;
    public bool IsVisible;
    public bool IsEnabled;
    public bool IsSelectable;
    public bool IsPaused;
    public Vector2 Offset = Vector2.Zero;
    public RenderScope(RenderScope parent, WindowState owner)
    {
        Parent = parent;
        Owner = owner;
        if (Parent != null)
        {
            IsVisible = Parent.IsVisible;
            IsEnabled = Parent.IsEnabled;
            IsSelectable = Parent.IsSelectable;
            IsPaused = Parent.IsPaused;
            Offset = Parent.Offset;
        }
    }

    void System.IDisposable.Dispose() => Input.PopScope();

    public void ApplyFullRestriction(bool restricted)
    {
        IsVisible = !restricted && Parent.IsVisible;
        IsEnabled = !restricted && Parent.IsEnabled;
        IsSelectable = !restricted && Parent.IsSelectable;
        IsPaused = restricted || Parent.IsPaused;
    }

    public void ApplyPartialRestriction(bool restricted)
    {
        IsEnabled = !restricted && Parent.IsEnabled;
        IsPaused = restricted || Parent.IsPaused;
    }
}
