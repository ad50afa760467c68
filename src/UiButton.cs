/// <summary>
/// A button drawn for one frame. The renderer is a stand-in, so only its box counts.
/// </summary>
public class UiButton
{
    private Bounds2 bounds;

    /// <summary>
    /// The button with its lower-left corner at position.
    /// </summary>
    public static UiButton Create(LocString text, Vector2 position, Vector2 size, bool disabled)
    {
        return new UiButton { bounds = Bounds2.WithSize(position, size) };
    }

    /// <summary>
    /// True when the left button was pressed this frame over the button's box.
    /// </summary>
    public bool WasClicked(bool a, bool b)
    {
        return Input.IsButtonPressed(InputButton.Left) && this.bounds.Contains(Input.MousePosition());
    }
}
