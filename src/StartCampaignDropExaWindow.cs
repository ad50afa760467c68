/// <summary>
/// The desktop window that starts a campaign by dropping its first exa. It opens when one of the
/// two first story vignettes ends.
/// </summary>
public sealed class StartCampaignDropExaWindow
{
    /// <summary>
    /// 0 for the first campaign, 1 for the second.
    /// </summary>
    public readonly int CampaignIndex;

    public StartCampaignDropExaWindow(int campaignIndex)
    {
        this.CampaignIndex = campaignIndex;
    }
}
