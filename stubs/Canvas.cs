/// <summary>
/// Stand-in for an off-screen canvas: a render target whose blank texture has the canvas's size.
/// </summary>
public class Canvas
{
    public Index2 Size;

    private RenderTarget target;

    public Canvas()
    {
    }

    public Canvas(Index2 size)
    {
        this.Size = size;
    }

    /// <summary>
    /// The target, made at the first call with the size the canvas has then.
    /// </summary>
    public RenderTarget GetTarget()
    {
        if (this.target == null)
        {
            this.target = new RenderTarget { Texture = new Texture(this.Size.X, this.Size.Y) };
        }

        return this.target;
    }
}
