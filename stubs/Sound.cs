/// <summary>
/// Stand-in for a sound asset: a blank placeholder with no audio.
/// </summary>
public sealed class Sound
{
}
