/// <summary>
/// An enum with no members; only its default zero value exists.
/// </summary>
public enum ScopeKind
{
}
