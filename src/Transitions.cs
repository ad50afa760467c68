/// <summary>
/// The transitions screens leave and enter with.
/// </summary>
public static class Transitions
{
    public static readonly Transition Out = new Transition();
    public static readonly Transition In = new Transition();
}
