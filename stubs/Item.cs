/// <summary>
/// Stand-in for a music track: a blank placeholder with no audio.
/// </summary>
public sealed class Item
{
}
