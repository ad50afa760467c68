using System.Collections.Generic;

/// <summary>
/// Stand-in for the sound device: nothing is heard. Each played sound gets a handle that stays
/// in Playing until it is stopped, so callers can stop what they started.
/// </summary>
public static class SoundPlayer
{
    public static readonly List<SoundHandle> Playing = new List<SoundHandle>();

    public static Maybe<SoundHandle> Play(Sound sound, float volume)
    {
        var handle = new SoundHandle(sound);
        Playing.Add(handle);
        return handle;
    }
}
