/// <summary>
/// The frames of an exa's body for each of its states.
/// </summary>
public class ExaSpriteSet
{
    public Texture[] Idle;

    public Texture[] Working;

    public Texture[] Shaking;

    public Texture[] Moving;

    public Texture[] Crashing;
}
