/// <summary>
/// The number of one end of a link: an exa on that end's host goes through the link with LINK and
/// this number.
/// </summary>
public class LinkCounter
{
    private readonly int number;

    public LinkCounter(int number)
    {
        this.number = number;
    }

    /// <summary>
    /// Every team uses the same number.
    /// </summary>
    public Maybe<int> GetCount(Team team)
    {
        return this.number;
    }
}
