/// <summary>
/// What GameLogic is doing: ready, or running a screen transition.
/// </summary>
public sealed class GameState
{
    private readonly bool isReady;

    public GameState(bool isReady)
    {
        this.isReady = isReady;
    }

    public bool IsReady()
    {
        return this.isReady;
    }
}
