using System.Globalization;

/// <summary>
/// Stand-in for the string table that the original build hid from readers. It decodes nothing and
/// holds no text: the text of an id is the id itself, written as a number.
/// </summary>
public static class StringLookup
{
    public static string Get(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
