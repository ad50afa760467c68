using System;
using System.Collections.Generic;

/// <summary>
/// An exa running in the network: its registers, M, held file and code.
/// </summary>
public class SimExa : SimEntity
{
    /// <summary>
    /// The value written to M, waiting for another exa to take it.
    /// </summary>
    public Maybe<ExaValue> memory;

    public SimExaMemoryType memoryType;

    public SimExaMemory lastMemory;

    public int fileOffset;

    public ExaValue x = 0;

    public ExaValue t = 0;

    public int g_x;

    public int g_y;

    public int g_z;

    /// <summary>
    /// GP bits: ten rows of ten, bit row * 10 + column.
    /// </summary>
    public bool[] g_p = new bool[100];

    public int co;

    public ExaValue ci = 0;

    /// <summary>
    /// 0 while awake; -1 while asleep until the value written to M is taken.
    /// </summary>
    public int sleepTimeout;

    /// <summary>
    /// Set when the exa crashes: its writes are dropped from then on.
    /// </summary>
    public bool forceClear;

    public bool showEntLabels;

    public ExaState State = ExaState.Entering;

    public Maybe<SimHostLink> Link;

    public float Highlight;

    public ExaPose Pose;

    public int Mode;

    public Team Team;

    /// <summary>
    /// 0 to 4, one per head drawing.
    /// </summary>
    public int Facing;

    /// <summary>
    /// False while the exa sleeps.
    /// </summary>
    public bool IsActive = true;

    public Maybe<SimFile> HeldFile;

    /// <summary>
    /// The code, one instruction's words a line; MARK lines are left out.
    /// </summary>
    public readonly List<string[]> Code = new List<string[]>();

    /// <summary>
    /// Each mark's name and the line of Code it points to.
    /// </summary>
    public readonly Dictionary<string, int> Marks = new Dictionary<string, int>();

    /// <summary>
    /// The line of Code that runs next.
    /// </summary>
    public int Line;

    /// <summary>
    /// Set when the exa halts or crashes. It stays in Entities, to be drawn, until the next cycle.
    /// </summary>
    public bool HasLeft;

    private readonly string name;

    private readonly int number;

    private Index2 previousPosition;

    public SimExa(SolutionExa exa, Team team, SimHost host, Index2 position)
    {
        this.name = exa.Name;
        this.number = exa.Id;
        this.Team = team;
        this.Place(host, position);
        this.previousPosition = position;
        foreach (string line in exa.Code.Split('\n'))
        {
            string[] words = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "MARK")
            {
                this.Marks[words[1]] = this.Code.Count;
            }
            else if (words.Length > 0)
            {
                this.Code.Add(words);
            }
        }
    }

    /// <summary>
    /// The value waiting in M, shown under the exa.
    /// </summary>
    public Maybe<ExaValue> LastValue => this.memory;

    public SimHost LogicHost() => this.GetHost();

    /// <summary>
    /// The cell the exa was on before its last move.
    /// </summary>
    public Index2 GetPreviousPosition() => this.previousPosition;

    public override void Place(SimHost host, Index2 position)
    {
        this.previousPosition = this.GetPosition();
        base.Place(host, position);
    }

    public override EntityID GetId() => EntityID.Exa(this.number);

    public override string GetDisplayName(Team team) => this.name;
}
