/// <summary>
/// The type of HostSprite.Rotation: None, Wrap and three quarter-turn rotations.
/// </summary>
public enum SamplerState
{
    None,
    Wrap,
    Rotate90,
    Rotate180,
    Rotate270
}
