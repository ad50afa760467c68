/// <summary>
/// What a dialogue entry does when it is reached. None does nothing.
/// </summary>
public enum CutsceneAction
{
    None,
    FadeIn,
    FadeOut,
    Crash,
    Takeover
}
