/// <summary>
/// Mouse buttons Input tracks; ReadEvents records only SDL's left button, as Left.
/// </summary>
public enum InputButton
{
    Left
}
