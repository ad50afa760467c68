/// <summary>
/// Stand-in for a render target: only its texture, which nothing draws into.
/// </summary>
public class RenderTarget
{
    public Texture Texture;
}
