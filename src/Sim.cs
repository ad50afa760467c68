using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// A run of a puzzle's network with the exas of its teams, one cycle a Step. Sim.Create reads the
/// network from Puzzle.Network, one item a line, words split by spaces:
/// HOST name x y width height capacity: a host over the cells x..x+width-1, y..y+height-1 that
/// holds up to capacity exas and files.
/// LINK hostA xA yA numberA hostB xB yB numberB: a link between cell (xA, yA) of hostA and cell
/// (xB, yB) of hostB; exas on hostA go through it with LINK numberA, exas on hostB with LINK
/// numberB.
/// REGISTER host name x y READ|WRITE value: a register drawn on a cell of the host (its value
/// shown or not), also the host's word label of that name, which exas read and write.
/// FILE host id flags value...: a file with its values; flags "-", "W" (writable), "E"
/// (editable) or "WE".
/// GOAL host id value...: the file with that id must end in the host with exactly these values.
/// PROCESS team host: the host the team's exas start in.
/// A value is a number, or else a word kept as text.
/// </summary>
public class Sim
{
    /// <summary>
    /// Digit swizzle: each digit of the mask, ones first, picks the digit of the value at that
    /// place (1 = ones, up to 4); 0 or a digit over 4 gives 0. The sign is the product of both
    /// signs. Swizzle(3456, 321) is 456 and Swizzle(3456, 123) is 654.
    /// </summary>
    public static int Swizzle(int value, int mask)
    {
        int result = 0;
        int place = 1;
        for (int position = 1; position <= 4; position++)
        {
            int pick = Digit(mask, position);
            if (pick >= 1 && pick <= 4)
            {
                result += Digit(value, pick) * place;
            }
            place *= 10;
        }
        return Math.Sign(value) * Math.Sign(mask) * result;
    }

    public bool Carry;

    public bool IsTimeUp;

    public List<SimEntity> Entities = new List<SimEntity>();

    /// <summary>
    /// The files held by exas, off the grid.
    /// </summary>
    public List<SimEntity> Reserve = new List<SimEntity>();

    public List<StandaloneAnimation> StandaloneAnimations = new List<StandaloneAnimation>();

    public List<MessageAnimation> MessageAnimations = new List<MessageAnimation>();

    public List<SimHost> Hosts = new List<SimHost>();

    public List<SimBackground> SpecialBackgrounds = new List<SimBackground>();

    public List<Tuple<string, Color, Vector2, Matrix4>> Labels = new List<Tuple<string, Color, Vector2, Matrix4>>();

    /// <summary>
    /// Red and Blue, in every puzzle.
    /// </summary>
    public Dictionary<Team, SimTeam> Teams = new Dictionary<Team, SimTeam> { { Team.Red, new SimTeam() }, { Team.Blue, new SimTeam() } };

    public float ScrollOffset;

    public bool DoesGlobalActionWheelHaveNoTriggers;

    public Vector2 GlobalActionOffset;

    public Vector2 Origin;

    /// <summary>
    /// The instructions and their operand counts.
    /// </summary>
    private static readonly Dictionary<string, int> Arities = new Dictionary<string, int>
    {
        { "COPY", 2 }, { "ADDI", 3 }, { "SUBI", 3 }, { "MULI", 3 }, { "DIVI", 3 }, { "MODI", 3 }, { "SWIZ", 3 },
        { "TEST", 3 }, { "JUMP", 1 }, { "TJMP", 1 }, { "FJMP", 1 }, { "LINK", 1 }, { "GRAB", 1 },
        { "DROP", 0 }, { "KILL", 0 }, { "HALT", 0 }, { "NOOP", 0 },
    };

    private readonly Puzzle puzzle;

    private readonly CharacterStoryRunner storyRunner = new CharacterStoryRunner();

    private SimScenario scenario;

    private int cycles;

    private Sim(Puzzle puzzle)
    {
        this.puzzle = puzzle;
    }

    /// <summary>
    /// An exa takes M only from another exa of its team whose M has the same scope.
    /// </summary>
    public static bool CanSteal(SimExa thief, SimExa owner)
    {
        return thief != owner && thief.Team == owner.Team && thief.memoryType == owner.memoryType;
    }

    /// <summary>
    /// Sets the exa's sleep timeout, 0 waking it. No other exa is touched.
    /// </summary>
    public static void WakeJustExa(SimExa exa, int timeout)
    {
        exa.sleepTimeout = timeout;
    }

    /// <summary>
    /// The decimal digit of value at position, 1 being the ones. The sign is ignored.
    /// </summary>
    public static int Digit(int value, int position)
    {
        int number = Math.Abs(value);
        for (int i = 1; i < position; i++)
        {
            number /= 10;
        }
        return number % 10;
    }

    /// <summary>
    /// Builds the network of the puzzle and puts each team's exas, in order, on free cells of the
    /// team's process host. The order and the recorded team change nothing in the run.
    /// </summary>
    public static Sim Create(Puzzle puzzle, int order, Team team, Dictionary<Team, IEnumerable<SolutionExa>> solutions)
    {
        var sim = new Sim(puzzle);
        var required = new List<SimRequiredFile>();
        foreach (string line in puzzle.Network)
        {
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (w[0])
            {
                case "HOST":
                    var start = new Index2(Number(w[2]), Number(w[3]));
                    var end = new Index2(start.X + Number(w[4]), start.Y + Number(w[5]));
                    sim.Hosts.Add(new SimHost(w[1], new Range2(start, end), Number(w[6]), sim.Entities));
                    break;
                case "LINK":
                    var link = new SimHostLink(sim.FindHost(w[1]), new Index2(Number(w[2]), Number(w[3])), Number(w[4]), sim.FindHost(w[5]), new Index2(Number(w[6]), Number(w[7])), Number(w[8]));
                    link.HostA.Links.Add(link);
                    link.HostB.Links.Add(link);
                    break;
                case "REGISTER":
                    SimHost registerHost = sim.FindHost(w[1]);
                    registerHost.Registers.Add(new SimRegister { Name = w[2], Position = new Index2(Number(w[3]), Number(w[4])), Host = registerHost, Kind = w[5] == "WRITE" ? RegisterKind.WriteOnly : RegisterKind.Readable });
                    registerHost.vars.Add(new Label { id = w[2], type = LabelType.Word, value = Value(w[6]) });
                    break;
                case "FILE":
                    SimHost fileHost = sim.FindHost(w[1]);
                    FileFlags flags = (w[3].Contains("W") ? FileFlags.Writable : 0) | (w[3].Contains("E") ? FileFlags.Editable : 0);
                    var file = new SimFile(Number(w[2]), flags, w.Skip(4).Select(Value));
                    file.Place(fileHost, fileHost.FindFreeCell().GetValue());
                    sim.Entities.Add(file);
                    break;
                case "GOAL":
                    required.Add(new SimRequiredFile { Host = sim.FindHost(w[1]), Id = Number(w[2]), Contents = w.Skip(3).Select(Value).ToArray() });
                    break;
                case "PROCESS":
                    sim.Teams[(Team)Enum.Parse(typeof(Team), w[1])].Process = sim.FindHost(w[2]);
                    break;
                default:
                    throw new InvalidStateException("Unknown network line: " + line);
            }
        }

        foreach (KeyValuePair<Team, IEnumerable<SolutionExa>> pair in solutions)
        {
            SimHost process = sim.Teams[pair.Key].Process;
            foreach (SolutionExa exa in pair.Value)
            {
                sim.Entities.Add(new SimExa(exa, pair.Key, process, process.FindFreeCell().GetValue()));
            }
        }

        sim.scenario = new SimScenario(sim, required);
        return sim;
    }

    /// <summary>
    /// Over when no exa is left or time is up.
    /// </summary>
    public bool IsOver() => this.IsTimeUp || !this.Entities.OfType<SimExa>().Any(exa => !exa.HasLeft);

    public SimScenario GetScenario() => this.scenario;

    /// <summary>
    /// Runs one cycle. Exas that left in the last cycle go, and last cycle's moves, entries and
    /// drops are over. Then every awake exa runs one instruction, in the order of Entities. An exa
    /// blocked on reading M is tried again, in the same cycle, after another exa writes M. Label
    /// writes apply at the end.
    /// </summary>
    public StepResult Step()
    {
        var result = new StepResult();
        this.Carry = false;
        this.Entities.RemoveAll(e => e is SimExa exa && exa.HasLeft);
        foreach (SimEntity entity in this.Entities)
        {
            if (entity is SimFile file)
            {
                file.IsJustDropped = false;
            }
            else if (entity is SimExa exa && (exa.State == ExaState.Moving || exa.State == ExaState.Entering))
            {
                exa.State = ExaState.Idle;
            }
        }

        var batch = new List<BatchedMemoryChange>();
        List<SimExa> pending = this.Entities.OfType<SimExa>().Where(exa => exa.sleepTimeout == 0).ToList();
        bool written = true;
        while (written)
        {
            written = false;
            foreach (SimExa exa in pending.ToList())
            {
                IEnumerable<SimExa> neighbours = this.Entities.OfType<SimExa>().Where(other => other != exa && !other.HasLeft);
                var accessor = new OperandAccessor(this, exa, neighbours, this.storyRunner, this.Crash, batch, () =>
                {
                    exa.sleepTimeout = -1;
                    written = true;
                });
                if (exa.HasLeft || this.Execute(exa, accessor, result))
                {
                    pending.Remove(exa);
                }
            }
        }

        foreach (BatchedMemoryChange change in batch)
        {
            change.Apply();
        }

        foreach (SimExa exa in this.Entities.OfType<SimExa>())
        {
            exa.IsActive = exa.sleepTimeout == 0;
        }

        this.cycles++;
        this.IsTimeUp = this.cycles >= this.puzzle.CycleLimit;
        return result;
    }

    /// <summary>
    /// True when no exa or file of the network has that id any more.
    /// </summary>
    public bool IsDestroyed(EntityID id) => !this.Entities.Concat(this.Reserve).Any(e => e.GetId() == id);

    public PuzzleType GetPuzzleType() => this.puzzle.Type;

    /// <summary>
    /// Runs the exa's current instruction. False when it is blocked (M with nothing to take, a
    /// locked label, a full host) and must wait; true when it ran or crashed.
    /// </summary>
    private bool Execute(SimExa exa, OperandAccessor accessor, StepResult result)
    {
        if (exa.Line >= exa.Code.Count)
        {
            this.Leave(exa, ExaState.Leaving);
            return true;
        }

        string[] w = exa.Code[exa.Line];
        int arity;
        if (!Arities.TryGetValue(w[0], out arity) || w.Length != arity + 1)
        {
            this.Crash(exa, ErrorMessages.InvalidInstruction);
            return true;
        }

        Operand[] o = w.Skip(1).Select(Operand.Parse).ToArray();
        switch (w[0])
        {
            case "COPY":
                if (!accessor.ValidateSource(o[0]) || !accessor.IsWritable(o[1]))
                {
                    return exa.HasLeft;
                }
                accessor.WriteValue(o[1], accessor.ReadValue(o[0]));
                break;
            case "ADDI":
            case "SUBI":
            case "MULI":
            case "DIVI":
            case "MODI":
            case "SWIZ":
                if (!accessor.ValidateOperands(o[0], o[1]) || !accessor.IsWritable(o[2]))
                {
                    return exa.HasLeft;
                }
                int a = accessor.ReadInt(o[0]);
                int b = accessor.ReadInt(o[1]);
                if (b == 0 && (w[0] == "DIVI" || w[0] == "MODI"))
                {
                    this.Crash(exa, ErrorMessages.DivideByZero);
                    break;
                }
                accessor.WriteInt(o[2], Arithmetic(w[0], a, b));
                break;
            case "TEST":
                if (w[2] != "=" && w[2] != "<" && w[2] != ">")
                {
                    this.Crash(exa, ErrorMessages.InvalidInstruction);
                    break;
                }
                if (!accessor.ValidateOperands(o[0], o[2]))
                {
                    return exa.HasLeft;
                }
                ExaValue left = accessor.ReadValue(o[0]);
                ExaValue right = accessor.ReadValue(o[2]);
                bool test = w[2] == "=" ? left.EqualsValue(right) : w[2] == "<" ? left.IsLessThan(right) : left.IsGreaterThan(right);
                accessor.WriteInt(Operand.Parse("T"), test ? 1 : 0);
                break;
            case "JUMP":
            case "TJMP":
            case "FJMP":
                int target;
                if (!exa.Marks.TryGetValue(w[1], out target))
                {
                    this.Crash(exa, ErrorMessages.UnknownLabel);
                    break;
                }
                if (w[0] == "JUMP" || exa.t.IsTruthy() == (w[0] == "TJMP"))
                {
                    exa.Line = target;
                    return true;
                }
                break;
            case "LINK":
                if (!accessor.ValidateSource(o[0]))
                {
                    return exa.HasLeft;
                }
                int number = accessor.ReadInt(o[0]);
                if (exa.HasLeft)
                {
                    break;
                }
                SimHost host = exa.GetHost();
                Maybe<SimHostLink> link = Utility.FindFirst(host.Links, l => (l.HostA == host ? l.CounterA : l.CounterB).GetCount(exa.Team) == number);
                if (!link.HasValue())
                {
                    this.Crash(exa, ErrorMessages.InvalidLink);
                    break;
                }
                SimHost destination = link.GetValue().GetOtherHost(host);
                Maybe<Index2> cell = destination.FindFreeCell();
                if (!cell.HasValue())
                {
                    return false;
                }
                exa.Place(destination, cell.GetValue());
                exa.Link = link;
                exa.State = ExaState.Moving;
                break;
            case "GRAB":
                if (exa.HeldFile.HasValue())
                {
                    this.Crash(exa, ErrorMessages.AlreadyHoldingFile);
                    break;
                }
                if (!accessor.ValidateSource(o[0]))
                {
                    return exa.HasLeft;
                }
                EntityID id = EntityID.MovableFile(accessor.ReadInt(o[0]));
                if (exa.HasLeft)
                {
                    break;
                }
                Maybe<SimEntity> grabbed = Utility.FindFirst(exa.GetHost().GetEntities(), e => e.GetId() == id);
                if (!grabbed.HasValue())
                {
                    this.Crash(exa, ErrorMessages.FileNotFound);
                    break;
                }
                var file = (SimFile)grabbed.GetValue();
                this.Entities.Remove(file);
                this.Reserve.Add(file);
                exa.HeldFile = file;
                exa.fileOffset = 0;
                break;
            case "DROP":
                if (!exa.HeldFile.HasValue())
                {
                    this.Crash(exa, ErrorMessages.NoFileHeld);
                    break;
                }
                Maybe<Index2> free = exa.GetHost().FindFreeCell();
                if (!free.HasValue())
                {
                    return false;
                }
                this.DropFile(exa, free.GetValue());
                break;
            case "KILL":
                Maybe<SimEntity> victim = Utility.FindFirst(exa.GetHost().GetEntities(), e => e is SimExa other && other != exa && !other.HasLeft);
                victim.IfSome(v => this.Leave((SimExa)v, ExaState.Crashing));
                result.Actions.Add(new ExaAction { Exa = exa, Target = victim.HasValue() ? (SimExa)victim.GetValue() : null });
                break;
            case "HALT":
                this.Leave(exa, ExaState.Leaving);
                break;
        }

        exa.Line++;
        return true;
    }

    private static int Arithmetic(string op, int a, int b)
    {
        switch (op)
        {
            case "ADDI":
                return a + b;
            case "SUBI":
                return a - b;
            case "MULI":
                return a * b;
            case "DIVI":
                return a / b;
            case "MODI":
                return a % b;
            default:
                return Swizzle(a, b);
        }
    }

    /// <summary>
    /// The error callback of every exa's OperandAccessor: the exa crashes.
    /// </summary>
    private void Crash(SimExa exa, string message)
    {
        this.Leave(exa, ExaState.Crashing);
    }

    /// <summary>
    /// The exa halts or crashes: its later writes are dropped, its file falls on its cell, and
    /// it goes at the next cycle.
    /// </summary>
    private void Leave(SimExa exa, ExaState state)
    {
        if (exa.HasLeft)
        {
            return;
        }
        exa.HasLeft = true;
        exa.forceClear = true;
        exa.State = state;
        if (exa.HeldFile.HasValue())
        {
            this.DropFile(exa, exa.GetPosition());
        }
    }

    private void DropFile(SimExa exa, Index2 cell)
    {
        SimFile file = exa.HeldFile.GetValue();
        file.Place(exa.GetHost(), cell);
        file.IsJustDropped = true;
        this.Reserve.Remove(file);
        this.Entities.Add(file);
        exa.HeldFile = EmptyHolder.None;
    }

    private SimHost FindHost(string name) => this.Hosts.First(host => host.Name == name);

    private static int Number(string word) => int.Parse(word, CultureInfo.InvariantCulture);

    private static ExaValue Value(string word)
    {
        int number;
        return int.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number) ? new ExaValue(number) : new ExaValue(word);
    }
}
