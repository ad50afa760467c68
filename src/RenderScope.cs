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

    void System.IDisposable.Dispose() => Input.bhs();

    public void ApplyFullRestriction(bool b)
    {
        IsVisible = !b && Parent.IsVisible;
        IsEnabled = !b && Parent.IsEnabled;
        IsSelectable = !b && Parent.IsSelectable;
        IsPaused = b || Parent.IsPaused;
    }

    public void ApplyPartialRestriction(bool b)
    {
        IsEnabled = !b && Parent.IsEnabled;
        IsPaused = b || Parent.IsPaused;
    }
}
