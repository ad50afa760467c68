/// <summary>
/// One exa of a solution: its name and its code, one instruction a line.
/// </summary>
public sealed class SolutionExa
{
    public string Name;
    public string Code;
    public int Id;

    public void AssignId(int id)
    {
        this.Id = id;
    }
}
