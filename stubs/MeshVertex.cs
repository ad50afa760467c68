/// <summary>
/// Stand-in for a vertex of a drawn quad. The stand-in renderer draws nothing, so it keeps nothing.
/// </summary>
public struct MeshVertex
{
    public MeshVertex(Vector3 position, Vector3 normal, Vector2 uv, Vector2 parameters, PackedColor color)
    {
    }
}
