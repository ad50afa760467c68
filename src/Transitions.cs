/// <summary>
/// The transitions screens pass to GameLogic.ChangeScreen.
/// </summary>
public static class Transitions
{
    public static Transition Out = new Transition();
    public static Transition In = new Transition();
}
