/// <summary>
/// The screen after a terminal's takeover ends. Any key or click closes it.
/// </summary>
public sealed class EndScreen : IScreen
{
    public void Update(float deltaTime)
    {
        WindowState window = GameLogic.Current.Window;
        if (window.PressedKeys.Count > 0 || window.PressedButtons.Count > 0)
        {
            GameLogic.Current.ChangeScreen(Transitions.Out, Transitions.In);
        }
    }
}
