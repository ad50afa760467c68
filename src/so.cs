/// <summary>
/// Base of the syntax-tree wrapper nodes.
/// </summary>
public class so
{
}
