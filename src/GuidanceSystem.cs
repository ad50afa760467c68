/// <summary>
/// Keeps in the save file which campaigns' guidance the player has seen.
/// </summary>
public sealed class GuidanceSystem
{
    private static readonly string GuidanceSeenKey = "Guidance/{0}";

    private readonly SaveData saveFile;

    public GuidanceSystem(SaveData saveFile)
    {
        this.saveFile = saveFile;
    }

    public void ReportCampaignGuidanceSeen(string campaignName)
    {
        this.saveFile.Config.SetValue(string.Format(GuidanceSeenKey, campaignName), true.ToString());
    }
}
