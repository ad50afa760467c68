/*
 * Parses the campaign file beside the executable into a table keyed by id, loaded once when the
 * class is first used. Find then answers from that table, with nothing for an unknown id. Lines
 * are read top to bottom, and each dialogue line joins the campaign of the nearest "[" line above
 * it. A later campaign with an id already seen replaces the earlier one in the table.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The campaigns of src/Data/Campaigns.txt by id, read once. Each campaign gets its own music
/// track.
/// </summary>
public static class CampaignLookup
{
    private static readonly Dictionary<string, CampaignItem> Campaigns = Load(Path.Combine(AppContext.BaseDirectory, "Data", "Campaigns.txt"));

    public static Maybe<CampaignItem> Find(string id)
    {
        CampaignItem item;
        if (Campaigns.TryGetValue(id, out item))
        {
            return item;
        }
        return EmptyHolder.None;
    }

    /// <summary>
    /// "[ID]" starts a campaign; "LIST = CHARACTER [ACTION]: LINE | LINE" adds an entry to its
    /// segments, Guided0 or Guided1; "#" starts a comment.
    /// </summary>
    private static Dictionary<string, CampaignItem> Load(string path)
    {
        var campaigns = new Dictionary<string, CampaignItem>();
        CampaignItem campaign = null;
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line.StartsWith("["))
            {
                campaign = new CampaignItem();
                // Drops the first and last characters, so "[intro]" gives "intro"; the closing
                // bracket is assumed.
                campaign.VignetteId = line.Substring(1, line.Length - 2);
                campaign.Kind = ItemKind.Vignette;
                campaign.Music = new Item();
                campaign.Vignette = new Vignette();
                campaigns[campaign.VignetteId] = campaign;
                continue;
            }
            int equals = line.IndexOf('=');
            // The colon is searched from the equals sign on. In "Guided0 = Player FadeIn: Hi |
            // Bye" the list is "Guided0", the head is "Player" and "FadeIn", and the lines are
            // "Hi" and "Bye".
            int colon = line.IndexOf(':', equals);
            string list = line.Substring(0, equals).Trim();
            string[] head = line.Substring(equals + 1, colon - equals - 1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var entry = new DialogueEntry();
            entry.Character = Enum.Parse<VignetteCharacter>(head[0]);
            if (head.Length > 1)
            {
                entry.Action = Enum.Parse<CutsceneAction>(head[1]);
            }
            foreach (string text in line.Substring(colon + 1).Split('|'))
            {
                entry.Lines.Add(LocalizationFactory.Make(text.Trim(), string.Empty));
            }
            if (list == "segments")
            {
                campaign.Vignette.segments.Add(entry);
            }
            else if (list == "Guided0")
            {
                campaign.Vignette.Guided0.Add(entry);
            }
            else
            {
                campaign.Vignette.Guided1.Add(entry);
            }
        }
        return campaigns;
    }
}
