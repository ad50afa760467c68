/// <summary>
/// Keeps each campaign's reported progress in the save file.
/// </summary>
public sealed class SavingSystem
{
    private static readonly string CampaignProgressKey = "Campaign/{0}";

    private readonly SaveData saveFile;

    public SavingSystem(SaveData saveFile)
    {
        this.saveFile = saveFile;
    }

    public void ReportCampaignProgress(string campaignName, int progress)
    {
        this.saveFile.Config.SetValue(string.Format(CampaignProgressKey, campaignName), progress.ToString());
    }
}
