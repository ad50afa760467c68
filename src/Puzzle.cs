using System.Collections.Generic;

/// <summary>
/// One puzzle of the game, as src/Data/Puzzles.txt describes it, with what this player's save
/// says of it.
/// </summary>
public sealed class Puzzle
{
    public int ID;
    public LocString Name;
    public LocString Description;
    public PuzzleType Type;
    public int SimulationSlots;
    public Color BackgroundTint;
    public int Layout;
    public bool HasPlayerVignette;
    public int PlayerVignette;
    public int OpponentVignette;
    public bool HighlightsTiles;
    public Texture ExitTexture = new Texture(64, 64);
    public Texture ExitTextureAlt = new Texture(64, 64);
    public Texture FileTexture = new Texture(64, 64);
    public Color FileColor;
    public SolveStatus Status;
    public uint Record;
    public Maybe<string> Variant;
    public int CycleLimit;

    /// <summary>
    /// The network lines of the puzzle (hosts, links, registers, files, goals), in file order;
    /// Sim.Create reads them.
    /// </summary>
    public List<string> Network = new List<string>();
}
