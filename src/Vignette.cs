using System.Collections.Generic;

/// <summary>
/// The dialogue of a campaign: the pages of its story vignette, or the two conversations of its
/// terminal.
/// </summary>
public sealed class Vignette
{
    public List<DialogueEntry> segments = new List<DialogueEntry>();
    public List<DialogueEntry> Guided0 = new List<DialogueEntry>();
    public List<DialogueEntry> Guided1 = new List<DialogueEntry>();

    /// <summary>
    /// Host labels for the puzzle vignette numbers (Puzzle.PlayerVignette, OpponentVignette).
    /// </summary>
    public static string[] Names = new string[]
    {
        "Vignette 0",
        "Vignette 1",
        "Vignette 2",
        "Vignette 3",
        "Vignette 4",
        "Vignette 5",
        "Vignette 6",
        "Vignette 7",
        "Vignette 8",
        "Vignette 9",
        "Vignette 10",
        "Vignette 11"
    };

    public static string AttemptToRemoveVignetteEscapeCharacters(LocString text)
    {
        return Utility.StripEscapeCharacters(text.GetText());
    }
}
