using System.Collections.Generic;

/// <summary>
/// The values of a file, as the file icon counts them.
/// </summary>
public class FileContents
{
    private readonly List<ExaValue> data;

    public FileContents(List<ExaValue> data)
    {
        this.data = data;
    }

    public int Count()
    {
        return this.data.Count;
    }

    /// <summary>
    /// Every team sees the same values, so this is Count.
    /// </summary>
    public int CountFor(Team team)
    {
        return this.data.Count;
    }
}
