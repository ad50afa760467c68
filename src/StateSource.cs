/// <summary>
/// Base for named sources whose subclasses create a SourceState.
/// </summary>
public abstract class StateSource
{
    public string Name = StringLookup.Get(-1969046258);

    public abstract SourceState CreateState();

    protected StateSource()
    {
    }
}
