using System;

/// <summary>
/// Settings shared by the whole game.
/// </summary>
public static class GameConstants
{
    public static PlatformKind CurrentPlatform = OperatingSystem.IsMacOS() ? PlatformKind.Mac : OperatingSystem.IsWindows() ? PlatformKind.Windows : PlatformKind.Linux;

    public static GameRandom Random = new GameRandom();

    public static bool Muted;

    /// <summary>
    /// The font of entity and register names in the network.
    /// </summary>
    public static TextFont LabelFont()
    {
        return Assets.Fonts.Small;
    }
}
