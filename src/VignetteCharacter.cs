/// <summary>
/// Who speaks a dialogue entry. Empty is a page with no speaker.
/// </summary>
public enum VignetteCharacter
{
    Empty,
    Moss,
    Isadora,
    Ember2,
    Player
}
