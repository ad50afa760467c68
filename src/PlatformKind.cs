/// <summary>
/// Names three operating system families: Windows, Mac and Linux.
/// </summary>
public enum PlatformKind
{
    Windows,
    Mac,
    Linux
}
