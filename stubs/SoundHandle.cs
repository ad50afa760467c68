/// <summary>
/// Stand-in for a playing sound of the sound device: it names the sound and whether it still plays.
/// </summary>
public sealed class SoundHandle
{
    public readonly Sound Sound;
    public bool IsPlaying = true;

    public SoundHandle(Sound sound)
    {
        this.Sound = sound;
    }
}
