/// <summary>
/// The player's settings, kept in the save file.
/// </summary>
public sealed class GameSettings
{
    private static readonly string GifDirectoryKey = "GifDirectory";

    private readonly SaveData saveFile;

    public GameSettings(SaveData saveFile)
    {
        this.saveFile = saveFile;
    }

    /// <summary>
    /// The folder recorded .gif files go to, as the save file's "GifDirectory" line holds it. Unset
    /// reads as an empty path, which GifRecorderScreen replaces with the desktop.
    /// </summary>
    public Maybe<string> GifDirectory => this.saveFile.Config.GetValue(GifDirectoryKey).Else(string.Empty);
}
