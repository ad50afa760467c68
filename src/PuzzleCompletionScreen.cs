/// <summary>
/// What other screens take from the puzzle completion screen: its text colour.
/// </summary>
public static class PuzzleCompletionScreen
{
    public static Color TextColor = Color.FromHex(0x9C9AA8);
}
