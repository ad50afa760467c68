/// <summary>
/// A screen on GameLogic's stack. Each frame the top screen gets Update and Draw, and so do the
/// screens below it while the one above is an overlay or not opaque.
/// </summary>
public interface IScreen
{
    void Update(float deltaTime)
    {
    }

    void Draw(float deltaTime)
    {
    }

    /// <summary>
    /// Called when the screen is pushed.
    /// </summary>
    void Enter(bool fromGuidance)
    {
    }

    /// <summary>
    /// Called when the screen is removed.
    /// </summary>
    void OnExit(bool exiting)
    {
    }

    bool IsOpaque() => true;

    bool IsOverlay() => false;

    bool IsComplete() => false;

    bool ScreenWantsToControlMouseInTests() => false;
}
