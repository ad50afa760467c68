/// <summary>
/// A goal: the file with this id must lie in the host with exactly these values.
/// </summary>
public class SimRequiredFile
{
    public SimHost Host;

    public int Id;

    public ExaValue[] Contents;
}
