/// <summary>
/// What an exa did in the last cycle, for drawing: entering the network, moving through a link,
/// crashing, leaving, or nothing to show.
/// </summary>
public enum ExaState
{
    Idle,
    Moving,
    Crashing,
    Entering,
    Leaving
}
