/// <summary>
/// Stand-in for the renderer's current state: the shader and the shader parameters that draws
/// would use.
/// </summary>
public class RenderState
{
    public Shader Shader;

    public Shader DefaultShader;

    public Vector2 Parameters;
}
