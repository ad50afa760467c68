/// <summary>
/// What an EntityID names.
/// </summary>
public enum EntityKind
{
    Exa,
    File
}
