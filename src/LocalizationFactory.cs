/// <summary>
/// Looks up localised texts by key.
/// </summary>
public static class LocalizationFactory
{
    public static LocString Make(string key, string context)
    {
        return new LocString(key);
    }
}
