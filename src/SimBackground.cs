/// <summary>
/// A picture drawn behind (IsBackLayer) or over the network.
/// </summary>
public class SimBackground
{
    public bool IsBackLayer;

    public Texture Texture;

    public Color Color;

    public Vector2 Position;

    public SamplerState Sampler;
}
