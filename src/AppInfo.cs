using System;

/// <summary>
/// What this build is and who runs it.
/// </summary>
public static class AppInfo
{
    public static string Name = "Exa";

    public static string Version = "1.0";

    public static string Username = Environment.UserName;

    /// <summary>
    /// Off in this build, so the network is drawn in full.
    /// </summary>
    public static bool BlueprintsEvolution = false;
}
