/// <summary>
/// An exa or a file in the network: the host and cell it is on, and its name.
/// </summary>
public abstract class SimEntity : INetworkDrawable
{
    private SimHost host;

    private Index2 position;

    public abstract EntityID GetId();

    public Index2 GetPosition() => this.position;

    public SimHost GetHost() => this.host;

    public abstract string GetDisplayName(Team team);

    /// <summary>
    /// Puts the entity on a cell of a host.
    /// </summary>
    public virtual void Place(SimHost host, Index2 position)
    {
        this.host = host;
        this.position = position;
    }

    /// <summary>
    /// Cells with a greater X + Y are further back.
    /// </summary>
    public float GetDepth() => this.position.X + this.position.Y;
}
