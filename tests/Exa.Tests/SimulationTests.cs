/*
 * Runs the simulator on a fixed three-host network under a Normal puzzle with a 200-cycle limit.
 * Every exa belongs to Team Red, in the order its code is passed to Create. Whole runs check that
 * the sample solution wins and that variants without the goal file lose. They also check single
 * instructions and how errors, KILL, LINK capacity, M transfers and label locks behave across
 * cycles. Other tests build an OperandAccessor for one exa and call it directly to check register
 * clamping, file reads and writes, GP bits and labels. Errors and queued label writes go into
 * per-instance lists.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SimulationTests
{
    // The network of the sample puzzle, as src/Data/SamplePuzzleNetwork.txt gives it.
    private static readonly string[] Network =
    {
        "HOST start 0 0 3 3 9",
        "HOST inbox 4 0 2 2 3",
        "HOST outbox 7 0 2 2 3",
        "LINK start 2 0 800 inbox 4 0 -1",
        "LINK inbox 5 0 800 outbox 7 0 -1",
        "REGISTER inbox #COUNT 5 1 READ 3",
        "FILE inbox 200 - 3 5 7",
        "FILE start 300 WE",
        "GOAL outbox 300 3 5 7",
        "PROCESS Red start",
    };

    /// <summary>
    /// Links to inbox, grabs file 200 and sends its three values over M.
    /// </summary>
    private const string Sender = "LINK 800\nGRAB 200\nCOPY F M\nCOPY F M\nCOPY F M\nHALT";

    /// <summary>
    /// Grabs file 300 on start and fills it with three values taken from M. It then follows two
    /// links to outbox and drops the file there, which is what the GOAL line asks for.
    /// </summary>
    private const string Writer = "GRAB 300\nCOPY M F\nCOPY M F\nCOPY M F\nLINK 800\nLINK 800\nDROP\nHALT";

    /// <summary>
    /// Filled by the accessor's error callback, one message per reported error.
    /// </summary>
    private readonly List<string> errors = new List<string>();

    /// <summary>
    /// Receives the label writes the accessor queues instead of applying them at once.
    /// </summary>
    private readonly List<BatchedMemoryChange> batch = new List<BatchedMemoryChange>();

    /// <summary>
    /// Exas are named XA0, XA1, … and given ids from 1, and Exas(sim) returns them in the same
    /// order.
    /// </summary>
    private static Sim Create(params string[] codes)
    {
        var puzzle = new Puzzle { Type = PuzzleType.Normal, CycleLimit = 200 };
        puzzle.Network.AddRange(Network);
        var exas = codes.Select((code, i) => new SolutionExa { Name = "XA" + i, Code = code, Id = i + 1 }).ToList();
        return Sim.Create(puzzle, 0, Team.Red, new Dictionary<Team, IEnumerable<SolutionExa>> { { Team.Red, exas } });
    }

    private static SimExa[] Exas(Sim sim) => sim.Entities.OfType<SimExa>().ToArray();

    /// <summary>
    /// Steps until IsOver and returns the step count. The count is 200 when the cycle limit stops
    /// the run.
    /// </summary>
    private static int RunToEnd(Sim sim)
    {
        int cycles = 0;
        while (!sim.IsOver())
        {
            sim.Step();
            cycles++;
        }
        return cycles;
    }

    /// <summary>
    /// Every other exa in the simulation is offered as a neighbour for M. Errors are recorded
    /// rather than crashing the exa, and the final callback does nothing.
    /// </summary>
    private OperandAccessor Accessor(Sim sim, SimExa exa)
    {
        return new OperandAccessor(sim, exa, Exas(sim).Where(e => e != exa), new CharacterStoryRunner(), (e, message) => this.errors.Add(message), this.batch, () => { });
    }

    /// <summary>
    /// Gives the exa file 9 holding 3 5 7 and sets fileOffset directly, without running GRAB.
    /// Offset 3 is the position just past the last value.
    /// </summary>
    private static SimFile HeldFile(SimExa exa, FileFlags flags, int offset)
    {
        var file = new SimFile(9, flags, new ExaValue[] { 3, 5, 7 });
        exa.HeldFile = file;
        exa.fileOffset = offset;
        return file;
    }

    private static string Text(IEnumerable<ExaValue> values) => string.Join(" ", values.Select(v => v.ToDisplayString(true)));

    [Fact]
    public void SampleSolutionCopiesTheFileOverMAndWinsInNineCycles()
    {
        var sim = Create(Sender, Writer);
        SimExa sender = Exas(sim)[0];
        Assert.Equal(ExaState.Entering, sender.State);
        Assert.False(sim.GetScenario().IsWon());

        int cycles = 0;
        while (!sim.IsOver())
        {
            sim.Step();
            cycles++;
            if (cycles == 1)
            {
                // After one cycle the sender is already crossing link 800 into inbox, and its
                // previous position and link refer to host 0's first link.
                Assert.Equal(ExaState.Moving, sender.State);
                Assert.Equal("inbox", sender.GetHost().Name);
                Assert.Equal(new Index2(0, 1), sender.GetPreviousPosition());
                Assert.Same(sim.Hosts[0].Links[0], sender.Link.GetValue());
            }
            if (cycles == 8)
            {
                // The file dropped on outbox is flagged as just dropped in the cycle before the
                // run ends.
                Assert.True(((SimFile)sim.Hosts[2].GetEntities().Single(e => e is SimFile)).IsJustDropped);
            }
        }

        Assert.True(sim.GetScenario().IsWon());
        Assert.Equal(9, cycles);
        Assert.False(sim.IsTimeUp);
        // Each value sent over M leaves one message animation, in the order 3, 5, 7.
        Assert.Equal(new[] { 3, 5, 7 }, sim.MessageAnimations.Select(m => m.FromMessage.IntValue.Value));
    }

    [Theory]
    [InlineData("GRAB 300\nCOPY M F\nCOPY M X\nCOPY M F\nLINK 800\nLINK 800\nDROP", false)]
    [InlineData("GRAB 300\nCOPY M F\nCOPY M F\nCOPY M F\nLINK 800\nDROP", false)]
    [InlineData("GRAB 300\nCOPY M F\nCOPY M F\nCOPY M F\nCOPY M F", true)]
    public void RunsWithoutTheGoalFileAreNotWon(string writer, bool timeUp)
    {
        // In the first writer one value goes to X, so the file misses it. The second drops the
        // file on inbox after one link. The third waits for a fourth M value the sender never
        // sends, so only it hits the 200-cycle limit.
        var sim = Create(Sender, writer);
        int cycles = RunToEnd(sim);
        Assert.False(sim.GetScenario().IsWon());
        Assert.Equal(timeUp, sim.IsTimeUp);
        Assert.Equal(timeUp, cycles == 200);
    }

    [Theory]
    [InlineData("ADDI 9000 9000 X", 9999)]
    [InlineData("MULI -200 100 X", -9999)]
    [InlineData("SUBI 3 10 X", -7)]
    [InlineData("DIVI -7 2 X", -3)]
    [InlineData("MODI 7 3 X", 1)]
    [InlineData("SWIZ 3456 321 X", 456)]
    [InlineData("COPY 7 X\nTEST X = 7\nFJMP A\nADDI X 1 X\nMARK A", 8)]
    [InlineData("TEST 2 < 1\nFJMP A\nCOPY 1 X\nMARK A\nADDI X 5 X", 5)]
    [InlineData("MARK L\nADDI X 2 X\nTEST X > 6\nFJMP L", 8)]
    [InlineData("LINK 800\nCOPY #COUNT X", 3)]
    public void InstructionsComputeIntoX(string code, int x)
    {
        // Without HALT the exa runs off the end of its code and ends up Leaving. Results clamp to
        // ±9999 (9000+9000 gives 9999), and DIVI -7 2 gives -3. After LINK 800, #COUNT reads
        // inbox's register value, 3.
        var sim = Create(code);
        SimExa exa = Exas(sim)[0];
        RunToEnd(sim);
        Assert.Equal(ExaState.Leaving, exa.State);
        Assert.Equal(x, exa.x.IntValue);
    }

    [Theory]
    [InlineData("DIVI 1 0 X")]
    [InlineData("MODI 1 0 X")]
    [InlineData("JUMP NOWHERE")]
    [InlineData("LINK 5")]
    [InlineData("GRAB 999")]
    [InlineData("GRAB 300\nGRAB 300")]
    [InlineData("DROP")]
    [InlineData("COPY F X")]
    [InlineData("COPY 1")]
    [InlineData("TEST 1 ! 2")]
    [InlineData("WIPE")]
    [InlineData("ADDI #NOPE 5 X")]
    public void AnErrorCrashesOnlyItsExaAndDropsItsLaterWrites(string code)
    {
        // The second exa writes 1, 2, 3 into X regardless of the first. Each case makes the first
        // exa fail before it writes X, so its X stays 0 and it is removed from the entities.
        var sim = Create(code, "COPY 1 X\nCOPY 2 X\nCOPY 3 X");
        SimExa bad = Exas(sim)[0];
        SimExa good = Exas(sim)[1];
        RunToEnd(sim);
        Assert.Equal(ExaState.Crashing, bad.State);
        Assert.Equal(0, bad.x.IntValue);
        Assert.Equal(ExaState.Leaving, good.State);
        Assert.Equal(3, good.x.IntValue);
        Assert.DoesNotContain(bad, sim.Entities);
    }

    [Fact]
    public void KillCrashesAnotherExaOnTheHostAndNamesItAsTarget()
    {
        var sim = Create("KILL", "NOOP\nNOOP");
        SimExa[] exas = Exas(sim);
        // KILL yields one action that names the killer as Exa and the other exa as Target. Only
        // the target crashes.
        StepResult result = sim.Step();
        Assert.Same(exas[0], result.Actions.Single().Exa);
        Assert.Same(exas[1], result.Actions.Single().Target.GetValue());
        Assert.Equal(ExaState.Crashing, exas[1].State);
        Assert.NotEqual(ExaState.Crashing, exas[0].State);
    }

    [Fact]
    public void LinkWaitsWhileTheOtherHostIsFull()
    {
        var sim = Create("LINK 800", "LINK 800", "LINK 800");
        // The first two exas enter inbox in one step. The third stays on start with Line still 0,
        // so it retries LINK on the next cycle.
        sim.Step();
        Assert.Equal(new[] { "inbox", "inbox", "start" }, Exas(sim).Select(e => e.GetHost().Name));
        Assert.Equal(0, Exas(sim)[2].Line);
    }

    [Fact]
    public void ReaderWaitsForAWriteInTheSameCycleAndWriterSleepsUntilTaken()
    {
        var sim = Create("COPY M X", "COPY 5 M\nCOPY 6 M\nNOOP");
        SimExa reader = Exas(sim)[0];
        SimExa writer = Exas(sim)[1];
        sim.Step();
        // The read and the write of 5 complete in the same step, so the writer does not sleep and
        // keeps no pending value.
        Assert.Equal(5, reader.x.IntValue);
        Assert.Equal(0, writer.sleepTimeout);
        Assert.False(writer.LastValue.HasValue());

        sim.Step();
        sim.Step();
        // With no reader left, 6 stays as the writer's pending LastValue. The writer is inactive
        // and Line has already moved to 2.
        Assert.Equal(6, writer.LastValue.GetValue().IntValue);
        Assert.False(writer.IsActive);
        Assert.Equal(2, writer.Line);
    }

    [Fact]
    public void OnlyOneMReadPassesEachCycle()
    {
        var sim = Create("COPY M X", "COPY M X", "COPY 1 M", "COPY 2 M");
        SimExa[] exas = Exas(sim);
        sim.Step();
        Assert.True(sim.Carry);
        Assert.Equal(1, exas[0].x.IntValue);
        Assert.Equal(0, exas[1].Line);
        sim.Step();
        Assert.Equal(2, exas[1].x.IntValue);

        // Both operands M would take two reads in one cycle, so the instruction waits.
        sim = Create("ADDI M M X", "COPY 5 M");
        sim.Step();
        Assert.Equal(0, Exas(sim)[0].Line);
    }

    [Theory]
    [InlineData(Team.Red, true)]
    [InlineData(Team.Blue, false)]
    public void MIsTakenOnlyFromANeighbourCanStealAllows(Team team, bool taken)
    {
        var sim = Create("NOOP", "NOOP");
        SimExa owner = Exas(sim)[1];
        // Only the owner's team differs between the cases. A Red neighbour's M is taken and a Blue
        // one's is not, no error is reported in either case, and the reader's lastMemory becomes
        // Reading regardless.
        owner.Team = team;
        owner.memory = new ExaValue(4);
        OperandAccessor accessor = this.Accessor(sim, Exas(sim)[0]);
        Assert.Equal(taken, accessor.ValidateSource(Operand.Parse("M")));
        Assert.Equal(SimExaMemory.Reading, Exas(sim)[0].lastMemory);
        Assert.Empty(this.errors);
    }

    [Theory]
    [InlineData(FileFlags.Writable, 1, "3 9 7", false)]
    [InlineData(FileFlags.Writable, 3, "3 5 7 9", false)]
    [InlineData(FileFlags.Editable, 1, "3 5 7", true)]
    public void WritingFOverwritesInsideAndAppendsAtTheEnd(FileFlags flags, int offset, string data, bool refused)
    {
        var sim = Create("NOOP");
        SimExa exa = Exas(sim)[0];
        SimFile file = HeldFile(exa, flags, offset);
        // At offset 1 a Writable file has 5 overwritten by 9. At offset 3 (the end) 9 is appended.
        // An Editable file refuses the write with CannotWriteFile and keeps its offset, and every
        // accepted write advances the offset by one.
        this.Accessor(sim, exa).WriteInt(Operand.Parse("F"), 9);
        Assert.Equal(data, Text(file.data));
        Assert.Equal(refused ? new[] { ErrorMessages.CannotWriteFile } : new string[0], this.errors);
        Assert.Equal(refused ? offset : offset + 1, exa.fileOffset);
    }

    [Fact]
    public void WritingFNeedsAFileWithRoom()
    {
        var sim = Create("NOOP");
        SimExa exa = Exas(sim)[0];
        OperandAccessor accessor = this.Accessor(sim, exa);
        // No file is held yet, so this write reports NoFileHeld.
        accessor.WriteInt(Operand.Parse("F"), 1);
        SimFile file = HeldFile(exa, FileFlags.Writable, SimFile.maxFileSlots);
        // Padding the three values with maxFileSlots−3 zeros fills the file exactly. Writing at
        // the end offset then reports FileFull instead of appending.
        file.data.AddRange(Enumerable.Repeat(new ExaValue(0), SimFile.maxFileSlots - 3));
        accessor.WriteInt(Operand.Parse("F"), 1);
        Assert.Equal(new[] { ErrorMessages.NoFileHeld, ErrorMessages.FileFull }, this.errors);

        // A full file is still overwritten inside its data.
        exa.fileOffset = 0;
        accessor.WriteInt(Operand.Parse("F"), 1);
        Assert.Equal(2, this.errors.Count);
        Assert.Equal(1, file.data[0].IntValue);
        Assert.Equal(SimFile.maxFileSlots, file.data.Count);
    }

    [Theory]
    [InlineData(2, false, true)]
    [InlineData(3, false, false)]
    [InlineData(1, true, true)]
    [InlineData(2, true, false)]
    public void ReadingFNeedsAValueLeftForEachRead(int offset, bool twice, bool valid)
    {
        var sim = Create("NOOP");
        SimExa exa = Exas(sim)[0];
        HeldFile(exa, FileFlags.Writable, offset);
        OperandAccessor accessor = this.Accessor(sim, exa);
        Operand f = Operand.Parse("F");
        // One F read needs one value at or after the offset, and two F operands need two. Offset 2
        // passes once but fails twice, and offset 3 fails either way. Each failure reports
        // EndOfFile once.
        Assert.Equal(valid, twice ? accessor.ValidateOperands(f, f) : accessor.ValidateSource(f));
        Assert.Equal(valid ? 0 : 1, this.errors.Count(e => e == ErrorMessages.EndOfFile));
        if (valid)
        {
            // A valid read returns the value at the offset, for example 7 at offset 2, and
            // advances the offset by one.
            Assert.Equal(new[] { 3, 5, 7 }[offset], accessor.ReadInt(f));
            Assert.Equal(offset + 1, exa.fileOffset);
        }
    }

    [Theory]
    [InlineData("X", 12000, 9999)]
    [InlineData("X", -12000, -9999)]
    [InlineData("GX", 500, 120)]
    [InlineData("GX", -50, -10)]
    [InlineData("GY", 500, 100)]
    [InlineData("GY", -50, -10)]
    [InlineData("GZ", 50, 9)]
    [InlineData("GZ", -50, -9)]
    public void WritesClampToTheRegistersRange(string register, int value, int stored)
    {
        var sim = Create("NOOP");
        SimExa exa = Exas(sim)[0];
        OperandAccessor accessor = this.Accessor(sim, exa);
        // Writes are clamped, not refused: X to ±9999, GX to 120 and -10, GY to 100 and -10, GZ to
        // ±9.
        accessor.WriteInt(Operand.Parse(register), value);
        Assert.Equal(stored, accessor.ReadInt(Operand.Parse(register)));
    }

    [Theory]
    [InlineData(32, true, 123)]
    [InlineData(32, false, 123, 23)]
    [InlineData(32, true, 223)]
    [InlineData(32, false, 223, 223)]
    [InlineData(57, true, 305)]
    [InlineData(49, false, 305)]
    [InlineData(60, false, 305)]
    [InlineData(32, false, 423)]
    [InlineData(32, false, 1123)]
    [InlineData(32, false, -123)]
    public void GPWritesSetClearToggleOrFillARow(int bit, bool set, params int[] writes)
    {
        var sim = Create("NOOP");
        SimExa exa = Exas(sim)[0];
        OperandAccessor accessor = this.Accessor(sim, exa);
        // Each case lists its writes and the single bit checked afterwards. 123 sets bit 32 and a
        // following 23 clears it. 223 sets it once and clears it when written twice. 305 sets bit
        // 57 but not 49 or 60. 423, 1123 and -123 leave bit 32 unset.
        foreach (int value in writes)
        {
            accessor.WriteInt(Operand.Parse("GP"), value);
        }
        Assert.Equal(set, exa.g_p[bit]);
    }

    [Fact]
    public void GPCannotBeReadAndCICannotBeWritten()
    {
        var sim = Create("NOOP");
        SimExa exa = Exas(sim)[0];
        OperandAccessor accessor = this.Accessor(sim, exa);
        // Reading GP reports InvalidRead and yields 0. Writing CI reports CannotWriteRegister and
        // leaves CI at 0.
        Assert.Equal(0, accessor.ReadInt(Operand.Parse("GP")));
        accessor.WriteInt(Operand.Parse("CI"), 5);
        Assert.Equal(0, exa.ci.IntValue);
        Assert.Equal(new[] { ErrorMessages.InvalidRead, ErrorMessages.CannotWriteRegister }, this.errors);
    }

    [Fact]
    public void LabelWritesAreQueuedAndLockTheLabelAndUnknownLabelsAreReported()
    {
        var sim = Create("NOOP");
        SimExa exa = Exas(sim)[0];
        // Placing the exa on inbox (host 1) puts the #COUNT register within its reach.
        exa.Place(sim.Hosts[1], new Index2(5, 0));
        OperandAccessor accessor = this.Accessor(sim, exa);
        Operand count = Operand.Parse("#COUNT");
        // The write goes into the batch instead of the label, so a read still gives 3, and the
        // label becomes unwritable until the batch is applied.
        accessor.WriteInt(count, 9);
        Assert.Equal(3, accessor.ReadInt(count));
        Assert.False(accessor.IsWritable(count));
        Assert.Single(this.batch);
        Assert.Empty(this.errors);

        Operand unknown = Operand.Parse("#NOPE");
        accessor.ReadValue(unknown);
        accessor.WriteInt(unknown, 1);
        accessor.IsWritable(unknown);
        // Reading, writing and IsWritable each report UnknownLabel once for a label that does not
        // exist.
        Assert.Equal(Enumerable.Repeat(ErrorMessages.UnknownLabel, 3), this.errors);
    }

    [Fact]
    public void ALockedLabelWaitsForTheNextCycle()
    {
        var sim = Create("LINK 800\nCOPY 1 #COUNT", "LINK 800\nCOPY 2 #COUNT");
        Label count = sim.Hosts[1].vars.Single();
        sim.Step();
        sim.Step();
        Assert.Equal(1, count.value.IntValue);
        Assert.False(count.locked);
        Assert.Equal(1, Exas(sim)[1].Line);
        sim.Step();
        Assert.Equal(2, count.value.IntValue);
    }
}
