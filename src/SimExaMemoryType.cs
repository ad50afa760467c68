/// <summary>
/// The scope of an exa's M. Normal M reaches every exa in the network.
/// </summary>
public enum SimExaMemoryType
{
    Normal
}
