/// <summary>
/// A named value of a host that exas read and write by name. Locked while a write to it waits for
/// the end of the cycle.
/// </summary>
public class Label
{
    public string id;

    public LabelType type;

    public bool locked;

    public ExaValue value;
}
