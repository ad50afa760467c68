/// <summary>
/// The effect of a menu item.
/// </summary>
public sealed class ItemEffect
{
}
