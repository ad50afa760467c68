/// <summary>
/// Stand-in for the music player: no audio; it tracks which track plays.
/// </summary>
public sealed class MusicPlayer
{
    public Maybe<Item> Playing;

    public void Play(Item music)
    {
        this.Playing = music;
    }

    /// <summary>
    /// With no audio there is nothing to fade, so the track stops at once.
    /// </summary>
    public void FadeOut(float seconds)
    {
        this.Playing = EmptyHolder.None;
    }
}
