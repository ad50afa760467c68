/// <summary>
/// A team of the simulation. Process is the host its exas start in; null when the network gives
/// the team none.
/// </summary>
public class SimTeam
{
    public SimHost Process;
}
