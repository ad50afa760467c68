/// <summary>
/// A localised text. There is no translation table, so the text is its key.
/// </summary>
public sealed class LocString
{
    private readonly string key;

    public LocString(string key)
    {
        this.key = key;
    }

    public string GetText()
    {
        return this.key;
    }

    public static explicit operator string(LocString text)
    {
        return text.GetText();
    }

    public override string ToString()
    {
        return this.GetText();
    }
}
