/// <summary>
/// Keeps the player's choices in terminal conversations in the save file.
/// </summary>
public sealed class GameStats
{
    private static readonly string VignetteChoiceKey = "Choice/{0}/{1}/{2}";

    private readonly SaveData saveFile;

    public GameStats(SaveData saveFile)
    {
        this.saveFile = saveFile;
    }

    /// <summary>
    /// Stores the chosen option under the entry that offered it.
    /// </summary>
    public void RecordVignetteChoice(string vignette, int conversation, int entryIndex, int choice)
    {
        this.saveFile.Config.SetValue(string.Format(VignetteChoiceKey, vignette, conversation, entryIndex), choice.ToString());
    }
}
