/// <summary>
/// Stand-in for a shader program of the renderer.
/// </summary>
public sealed class Shader
{
}
