/// <summary>
/// Drawing blend modes; Normal, value zero, is the only member and the default.
/// </summary>
public enum BlendMode
{
    Normal
}
