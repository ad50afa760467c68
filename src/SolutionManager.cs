using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads saved solutions. The solution of a puzzle is the text file "&lt;Folder&gt;/&lt;puzzle id&gt;.txt":
/// <code>
/// Puzzle = 1
/// Cycles = 12
/// Size = 8
/// Activity = 2
/// Exa = XA
/// GRAB 200
/// LINK 800
/// Exa = XB
/// ...
/// </code>
/// "Puzzle = ID" and one "Metric = number" line for each of Cycles, Size and Activity come first.
/// Each "Exa = NAME" line starts an exa; the lines after it, up to the next "Exa = " line or the
/// end of the file, are its code as written, one instruction a line.
/// </summary>
public static class SolutionManager
{
    /// <summary>
    /// The solutions folder; the start sets it to the data folder's "solutions".
    /// </summary>
    public static string Folder;

    public static Solution Get(int puzzleId)
    {
        var solution = new Solution();
        SolutionExa exa = null;
        var code = new List<string>();
        foreach (string line in File.ReadAllLines(Path.Combine(Folder, puzzleId + ".txt")))
        {
            if (line.StartsWith("Exa = "))
            {
                exa = new SolutionExa { Name = line.Substring(6).Trim(), Code = string.Empty };
                code = new List<string>();
                solution.Exas.Add(exa);
            }
            else if (exa != null)
            {
                code.Add(line);
                exa.Code = string.Join("\n", code);
            }
            else if (line.Trim().Length > 0)
            {
                int split = line.IndexOf('=');
                string key = line.Substring(0, split).Trim();
                int value = int.Parse(line.Substring(split + 1).Trim());
                if (key == "Puzzle")
                {
                    solution.PuzzleId = value;
                }
                else
                {
                    solution.Statistics[Enum.Parse<ScoreMetric>(key)] = value;
                }
            }
        }
        return solution;
    }
}
