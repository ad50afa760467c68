/// <summary>
/// The exa's last use of M: none, waiting to read, or holding a written value.
/// </summary>
public enum SimExaMemory
{
    None,
    Reading,
    Writing
}
