/// <summary>
/// The desktop. Windows are opened on it through GameLogic.OpenWindow.
/// </summary>
public sealed class DesktopScreen : IScreen
{
}
