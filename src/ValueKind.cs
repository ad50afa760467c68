/// <summary>
/// A kind of value; Object is its only member.
/// </summary>
public enum ValueKind
{
    Object
}
