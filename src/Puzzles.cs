/*
 * Parses the puzzle data file beside the executable once, on the class's first use, into a
 * dictionary sorted by ID that All and Get serve. Key lines fill the puzzle opened by the latest
 * header, and unknown keys are ignored. Two puzzles are also looked up during that same
 * initialization. Has returns its argument unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// The puzzles of src/Data/Puzzles.txt: blocks that start with a line "[ID]", then "Key = Value"
/// lines naming Puzzle's fields; every Network line is appended to Puzzle.Network in order, and a
/// line starting with '#' is a comment.
/// </summary>
public static class Puzzles
{
    /// <summary>
    /// Static initializers run in text order, so this field must stay above Orrery and
    /// PacifistsOffer, whose Get calls read it. A read or parse failure here surfaces as a
    /// TypeInitializationException on first use of the class.
    /// </summary>
    private static readonly SortedDictionary<int, Puzzle> puzzles = Load(Path.Combine(AppContext.BaseDirectory, "Data", "Puzzles.txt"));

    /// <summary>
    /// These are plain numbers; unlike Orrery, they are not checked against the loaded puzzles.
    /// </summary>
    public static readonly int SkewedWestLabels = 2;

    public static readonly int OpticalNetwork = 3;

    public static readonly int SkewedNorthLabels = 4;

    public static readonly int TargetHost = 5;

    public static readonly int CompactLinks = 6;

    public static readonly int LinkCounters = 7;

    public static readonly int SignalExit = 8;

    public static readonly int DelayCounter = 9;

    public static readonly int OverlayFiles = 10;

    /// <summary>
    /// If the file has no puzzle 11, the whole class fails to initialize.
    /// </summary>
    public static readonly Puzzle Orrery = Get(11);

    public static readonly Puzzle PacifistsOffer = Get(12);

    /// <summary>
    /// The puzzle itself: it carries its Status, Record and Variant.
    /// </summary>
    public static Puzzle Has(Puzzle puzzle)
    {
        return puzzle;
    }

    /// <summary>
    /// Every puzzle, by ascending ID.
    /// </summary>
    public static IEnumerable<Puzzle> All()
    {
        return puzzles.Values;
    }

    public static Puzzle Get(int puzzleId)
    {
        // An unknown ID throws KeyNotFoundException.
        return puzzles[puzzleId];
    }

    private static SortedDictionary<int, Puzzle> Load(string fileName)
    {
        var result = new SortedDictionary<int, Puzzle>();
        Puzzle puzzle = null;
        foreach (string text in File.ReadAllLines(fileName))
        {
            // Trimming first lets indented headers and indented '#' comments be recognised.
            string line = text.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line.StartsWith("["))
            {
                puzzle = new Puzzle();
                // Strips the first and last characters: "[12]" has length 4, and Substring(1, 2)
                // is "12".
                puzzle.ID = int.Parse(line.Substring(1, line.Length - 2));
                // A repeated ID replaces the earlier puzzle in the result, and later key lines go
                // to the new one.
                result[puzzle.ID] = puzzle;
                continue;
            }
            // Only the first '=' splits, so "Network = A=B" gives key "Network" and value "A=B"; a
            // line with no '=' makes Substring throw.
            int split = line.IndexOf('=');
            string key = line.Substring(0, split).Trim();
            string value = line.Substring(split + 1).Trim();
            // Keys not listed here are skipped silently.
            switch (key)
            {
                case "Name": puzzle.Name = LocalizationFactory.Make(value, string.Empty); break;
                case "Description": puzzle.Description = LocalizationFactory.Make(value, string.Empty); break;
                case "Type": puzzle.Type = Enum.Parse<PuzzleType>(value); break;
                case "Status": puzzle.Status = Enum.Parse<SolveStatus>(value); break;
                case "SimulationSlots": puzzle.SimulationSlots = int.Parse(value); break;
                case "Layout": puzzle.Layout = int.Parse(value); break;
                // Hex digits are read without a prefix: "9C9AA8" becomes 0x9C9AA8.
                case "BackgroundTint": puzzle.BackgroundTint = Color.FromHex(int.Parse(value, NumberStyles.HexNumber)); break;
                case "FileColor": puzzle.FileColor = Color.FromHex(int.Parse(value, NumberStyles.HexNumber)); break;
                case "HasPlayerVignette": puzzle.HasPlayerVignette = bool.Parse(value); break;
                case "PlayerVignette": puzzle.PlayerVignette = int.Parse(value); break;
                case "OpponentVignette": puzzle.OpponentVignette = int.Parse(value); break;
                case "HighlightsTiles": puzzle.HighlightsTiles = bool.Parse(value); break;
                case "Record": puzzle.Record = uint.Parse(value); break;
                // The string converts implicitly to a Maybe that holds it.
                case "Variant": puzzle.Variant = value; break;
                case "CycleLimit": puzzle.CycleLimit = int.Parse(value); break;
                // Every Network line is appended, keeping file order for Sim.Create.
                case "Network": puzzle.Network.Add(value); break;
            }
        }
        return result;
    }
}
