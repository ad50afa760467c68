/// <summary>
/// One campaign of src/Data/Campaigns.txt: its id, its music and its dialogue.
/// </summary>
public sealed class CampaignItem
{
    public string VignetteId;
    public ItemKind Kind;
    public Item Music;
    public Vignette Vignette;

    /// <summary>
    /// True when the campaign has a first terminal conversation.
    /// </summary>
    public bool CanPlayFirstMission()
    {
        return this.Vignette.Guided0.Count > 0;
    }

    /// <summary>
    /// True when the campaign has a second terminal conversation.
    /// </summary>
    public bool CanPlaySecondMission()
    {
        return this.Vignette.Guided1.Count > 0;
    }
}
