/// <summary>
/// How an idle exa is drawn.
/// </summary>
public enum ExaPose
{
    Normal,
    Working,
    Shaking
}
