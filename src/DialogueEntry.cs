using System.Collections.Generic;

/// <summary>
/// One page of a story vignette or one entry of a terminal conversation. A story page shows its
/// first line; a Player entry offers its lines as choices; other entries show the line that the
/// last choice picks.
/// </summary>
public sealed class DialogueEntry
{
    public VignetteCharacter Character;
    public List<LocString> Lines = new List<LocString>();
    public CutsceneAction Action;
}
