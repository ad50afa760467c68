/// <summary>
/// The scope an identifier belongs to.
/// </summary>
public sealed class JsScope
{
}
