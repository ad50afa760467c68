/// <summary>
/// A state that a StateSource creates.
/// </summary>
public abstract class SourceState
{
}
