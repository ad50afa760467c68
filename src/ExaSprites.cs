/// <summary>
/// The frames drawn for exas. The art is missing, so every exa of every team gets the same blank
/// placeholder frames; the frame counts set how long each animation plays.
/// </summary>
public static class ExaSprites
{
    private static readonly ExaSpriteSet Body = new ExaSpriteSet
    {
        Idle = Frames(8, 156, 180),
        Working = Frames(6, 156, 180),
        Shaking = Frames(4, 156, 180),
        Moving = Frames(8, 156, 180),
        Crashing = Frames(12, 156, 180),
    };

    private static readonly Texture[] Impact = Frames(6, 96, 96);

    private static readonly Texture[] Action = Frames(6, 96, 96);

    private static readonly Texture[] Hit = Frames(6, 96, 96);

    public static ExaSpriteSet Get(SimExa exa, Team team) => Body;

    public static Texture[] GetImpactAnimation(SimExa exa, Team team) => Impact;

    public static Texture[] GetActionFrames(SimExa exa, Team team) => Action;

    public static Texture[] GetHitFrames(SimExa exa, Team team) => Hit;

    private static Texture[] Frames(int count, int width, int height)
    {
        var frames = new Texture[count];
        for (int i = 0; i < count; i++)
        {
            frames[i] = new Texture(width, height);
        }

        return frames;
    }
}
