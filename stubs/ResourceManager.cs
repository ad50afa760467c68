/// <summary>
/// Stand-in for the sound device's resources: stopping a sound ends its handle.
/// </summary>
public static class ResourceManager
{
    public static void StopSound(SoundHandle handle)
    {
        handle.IsPlaying = false;
        SoundPlayer.Playing.Remove(handle);
    }
}
