/// <summary>
/// A picture drawn for a host in place of its station.
/// </summary>
public class HostSprite
{
    public Texture Texture;

    public Vector2 Offset;

    public SamplerState Rotation;
}
