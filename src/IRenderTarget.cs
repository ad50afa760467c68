/// <summary>
/// Something the renderer draws into and shows once a frame.
/// </summary>
public interface IRenderTarget
{
    bool IsWindow();

    void Present();

    void Clear(Color color);
}
