/// <summary>
/// The "no value" that converts to every Maybe.
/// </summary>
public struct EmptyHolder
{
    public static EmptyHolder None
    {
        get { return default(EmptyHolder); }
    }
}
