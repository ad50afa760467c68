/// <summary>
/// A register drawn on a cell of a host. Exas read and write it by name, as the host's word label
/// of that name.
/// </summary>
public class SimRegister : INetworkDrawable
{
    public Maybe<string> Label;

    public Index2 Position;

    public SimHost Host;

    public RegisterKind Kind;

    public string Name;

    public float GetDepth() => this.Position.X + this.Position.Y;
}
