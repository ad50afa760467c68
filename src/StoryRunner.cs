/*
 * Resolves instruction operands for one exa, which is the core job of OperandAccessor. Operands
 * can be registers, a memory slot taken from a neighbouring exa, the file the exa holds, or labels
 * on its logic host. Reading M takes a neighbour's pending value, wakes that neighbour and sets
 * carry. Writing a label only queues a change on a shared batch list and locks the label.
 * ReadValue throws for M and F when nothing is available, so callers check with ValidateSource or
 * ValidateOperands first. The other types are small helpers: a Jint scope node, a script object
 * holding one value, string and list extensions, a float colour, a menu item record and a call
 * expression node.
 */
using System;

using Jint;
using Jint.Native;
using Jint.Parser.Ast;

/// <summary>
/// Serves the Jint parser as both a variable scope and a function scope. The interface's
/// VariableDeclarations maps onto the same backing list as GetDeclarations and SetDeclarations, so
/// both views see one list.
/// </summary>
public sealed class ScopeNode : SyntaxNode, INamedScope, Jint.Parser.IVariableScope, Jint.Parser.IFunctionScope
{
    private Identifier name;
    private System.Collections.Generic.IEnumerable<Identifier> names;
    private SyntaxNode owner;
    private bool isAsync;
    private System.Collections.Generic.IList<VariableDeclaration> declarations;

    public System.Collections.Generic.IEnumerable<Expression> Arguments;
    public ScopeKind Kind;
    public bool IsGenerator;
    public bool IsExpression;
    private System.Collections.Generic.IList<ScopeNode> children;

    public ScopeNode()
    {
        // Starts with an empty declaration list so that declarations can be added at once.
        // Children, names and function declarations start null.
        this.SetDeclarations(new System.Collections.Generic.List<VariableDeclaration>());
    }

    public Identifier GetName() => this.name;

    public void SetName(Identifier value)
    {
        this.name = value;
    }

    public System.Collections.Generic.IEnumerable<Identifier> GetNames() => this.names;

    public void SetNames(System.Collections.Generic.IEnumerable<Identifier> value)
    {
        this.names = value;
    }

    public SyntaxNode GetOwner() => this.owner;

    public void SetOwner(SyntaxNode value)
    {
        this.owner = value;
    }

    public bool GetIsAsync() => this.isAsync;

    public void SetIsAsync(bool value)
    {
        this.isAsync = value;
    }

    public System.Collections.Generic.IList<VariableDeclaration> GetDeclarations() => this.declarations;

    public void SetDeclarations(System.Collections.Generic.IList<VariableDeclaration> value)
    {
        this.declarations = value;
    }

    /// <summary>
    /// Routes through the accessors, so a list assigned through the interface replaces the one
    /// GetDeclarations returns.
    /// </summary>
    System.Collections.Generic.IList<VariableDeclaration> Jint.Parser.IVariableScope.VariableDeclarations
    {
        get => this.GetDeclarations();
        set => this.SetDeclarations(value);
    }

    /// <summary>
    /// An auto-property with its own storage, unrelated to the other fields, which stays null until
    /// it is set.
    /// </summary>
    System.Collections.Generic.IList<FunctionDeclaration> Jint.Parser.IFunctionScope.FunctionDeclarations { get; set; }

    public System.Collections.Generic.IList<ScopeNode> GetChildren() => this.children;

    public void SetChildren(System.Collections.Generic.IList<ScopeNode> value)
    {
        this.children = value;
    }
}

/// <summary>
/// A script object that holds one JsValue. IValueHolder callers see its kind as Object and its
/// target as that value, which stays unset until SetValue is called.
/// </summary>
public class ValueWrapper : ScriptObject, IValueHolder
{
    private JsValue value;

    public ValueWrapper(Engine engine) : base(engine)
    {
    }

    public override string ClassName => StringLookup.Get(-1969071380);

    ValueKind IValueHolder.GetKind() => ValueKind.Object;

    JsValue IValueHolder.GetTarget() => this.GetValue();

    public JsValue GetValue() => this.value;

    public void SetValue(JsValue value)
    {
        this.value = value;
    }
}

public static class GeneralExtensions
{
    /// <summary>
    /// Returns the characters from index from up to, but not including, to, with to capped at the
    /// string length. For example, "abcdef".Slice(2, 10) takes Math.Min(6, 10) - 2 = 4 characters
    /// and gives "cdef". Substring still throws if from is negative or lies beyond the capped end.
    /// </summary>
    public static string Slice(this string x, int from, int to)
    {
        return x.Substring(from, Math.Min(x.Length, to) - from);
    }

    /// <summary>
    /// Returns the NUL character instead of throwing for any index outside 0..Length-1. For an
    /// empty string, every index gives NUL.
    /// </summary>
    public static char SafeCharAt(this string str, int index)
    {
        if (index < 0 || index > str.Length - 1)
        {
            return '\0';
        }
        return str[index];
    }

    /// <summary>
    /// Removes and returns the last element, using the list as a stack. On an empty list the index
    /// is -1 and the indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public static T Pop<T>(this System.Collections.Generic.List<T> list)
    {
        var last = list.Count - 1;
        var value = list[last];
        list.RemoveAt(last);
        return value;
    }

    public static void Push<T>(this System.Collections.Generic.List<T> list, T val)
    {
        list.Add(val);
    }
}

/// <summary>
/// Reads and writes operands for a single exa and keeps no mutable state of its own. Every change
/// lands on the exa, its neighbours, the simulation, the held file or the shared batch list.
/// </summary>
public sealed class OperandAccessor
{
    private readonly Sim sim;
    private readonly SimExa exa;
    /// <summary>
    /// The neighbouring exas, searched in enumeration order for a pending M value.
    /// </summary>
    private readonly System.Collections.Generic.IEnumerable<SimExa> adjacency;
    private readonly Action<SimExa, string> exceptionCallback;
    private readonly CharacterStoryRunner storyRunner;
    /// <summary>
    /// A shared list that receives label writes as BatchedMemoryChange entries instead of applying
    /// them at once.
    /// </summary>
    private readonly System.Collections.Generic.List<BatchedMemoryChange> batchList;
    /// <summary>
    /// Called after a value is placed in this exa's own M slot.
    /// </summary>
    private readonly Action wakeCallback;

    public OperandAccessor(Sim sim, SimExa exa, System.Collections.Generic.IEnumerable<SimExa> adjacency, CharacterStoryRunner storyRunner, Action<SimExa, string> exceptionCallback, System.Collections.Generic.List<BatchedMemoryChange> batchList, Action wakeCallback)
    {
        this.sim = sim;
        this.exa = exa;
        this.adjacency = adjacency;
        this.exceptionCallback = exceptionCallback;
        this.storyRunner = storyRunner;
        this.batchList = batchList;
        this.wakeCallback = wakeCallback;
    }

    private SimHost Host() => this.exa.LogicHost();

    /// <summary>
    /// Returns the first neighbour, in adjacency order, that holds a pending memory value and that
    /// Sim.CanSteal lets this exa take from. Returns empty when no neighbour qualifies.
    /// </summary>
    public Maybe<SimExa> FindMemorySource()
    {
        foreach (var n in this.adjacency)
        {
            if (n.memory.HasValue() && Sim.CanSteal(this.exa, n))
            {
                return n;
            }
        }

        return EmptyHolder.None;
    }

    /// <summary>
    /// Exas with Normal memory share the simulation-wide carry flag. Every other memory type uses
    /// its logic host's carry, so M reads gated on one flag don't affect the other.
    /// </summary>
    private bool GetCarry()
    {
        if (this.exa.memoryType == SimExaMemoryType.Normal)
        {
            return this.sim.Carry;
        }
        else
        {
            return this.exa.LogicHost().Carry;
        }
    }

    /// <summary>
    /// Must pick the same flag as GetCarry, because ReadValue sets the flag that CanAccess later
    /// checks.
    /// </summary>
    private void SetCarry(bool value)
    {
        if (this.exa.memoryType == SimExaMemoryType.Normal)
        {
            this.sim.Carry = value;
        }
        else
        {
            this.exa.LogicHost().Carry = value;
        }
    }

    /// <summary>
    /// Checks one operand as a source. Operand.None stands in for an absent first operand, so no
    /// M/M or F/F pairing applies.
    /// </summary>
    public bool ValidateSource(Operand target)
    {
        return this.CanAccess(Operand.None, target);
    }

    /// <summary>
    /// Uses a single &amp; so both checks always run and both sets of side effects happen: Reading
    /// marks and error callbacks. For example, with op = M and target = M, the first check passes
    /// when a neighbour is ready but the second fails, so the pair is rejected.
    /// </summary>
    public bool ValidateOperands(Operand op, Operand target)
    {
        bool checkA = this.ValidateSource(op);
        bool checkB = this.CanAccess(op, target);
        return checkA & checkB;
    }

    /// <summary>
    /// Checks access without consuming anything. M needs carry clear and an available neighbour,
    /// and marks the exa as Reading even when the check fails. When op is also M, it fails, as only
    /// one M read passes each cycle. F needs a held file with data left.
    /// When op is also F, two values must remain, e.g. offset 4 with Count 5 fails.
    /// </summary>
    private bool CanAccess(Operand op, Operand target)
    {
        if (target.EqualsRegister(Register.M))
        {
            this.exa.lastMemory = SimExaMemory.Reading;
            if (!this.GetCarry() && !op.EqualsRegister(Register.M) && this.FindMemorySource().HasValue())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        if (target.EqualsRegister(Register.F))
        {
            int fileIndex = 0;
            if (op.EqualsRegister(Register.F))
            {
                fileIndex = 1;
            }
            // Unlike the M branch, F failures report through the exception callback before
            // returning false.
            if (!DictionaryHelper.TryGetValue<SimFile>(this.exa.HeldFile, out var file))
            {
                this.exceptionCallback(this.exa, ErrorMessages.NoFileHeld);
                return false;
            }
            if (this.exa.fileOffset + fileIndex >= file.data.Count)
            {
                this.exceptionCallback(this.exa, ErrorMessages.EndOfFile);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A value that is not a number reports NumericValueRequired, and the method then returns 0.
    /// </summary>
    public int ReadInt(Operand op)
    {
        ExaValue value = this.ReadValue(op);
        if (value.HasIntValue())
        {
            return value.IntValue.Value;
        }
        else
        {
            this.exceptionCallback(this.exa, ErrorMessages.NumericValueRequired);
            return 0;
        }
    }

    /// <summary>
    /// Consumes the value for M and F: an M read empties the source neighbour, and an F read moves
    /// the file offset forward, so reading the same operand twice can give different results. Both
    /// throw InvalidStateException when nothing is available.
    /// </summary>
    public ExaValue ReadValue(Operand op)
    {
        if (op.Type == OperandType.Immediate)
        {
            return new ExaValue(op.Immediate);
        }
        else if (op.Type == OperandType.Register)
        {
            switch (op.Register)
            {
                case Register.X:
                    return this.exa.x;
                case Register.T:
                    return this.exa.t;
                case Register.M:
                    if (DictionaryHelper.TryGetValue<SimExa>(this.FindMemorySource(), out var n) && DictionaryHelper.TryGetValue<ExaValue>(n.memory, out var message))
                    {
                        // Clears the neighbour's slot and wakes it with its sleep timeout plus
                        // one. It then clears this exa's Reading mark and sets carry, so CanAccess
                        // rejects further M reads while carry stays set.
                        n.lastMemory = SimExaMemory.None;
                        n.memory = EmptyHolder.None;
                        Sim.WakeJustExa(n, n.sleepTimeout + 1);
                        this.exa.lastMemory = SimExaMemory.None;
                        this.SetCarry(true);
                        // Records the transfer for animation: source and destination exas, their
                        // positions, and the value moved.
                        this.sim.MessageAnimations.Add(new MessageAnimation
                        {
                            FromIndex = n.GetPosition(),
                            From = n,
                            ToIndex = this.exa.GetPosition(),
                            To = this.exa,
                            FromMessage = message,
                        });
                        return message;
                    }
                    throw new InvalidStateException(StringLookup.Get(-1968989508));
                case Register.F:
                    // Reads at the current offset and moves it forward by one. For example, offset
                    // 2 in a file of 5 values returns data[2] and leaves the offset at 3.
                    if (DictionaryHelper.TryGetValue<SimFile>(this.exa.HeldFile, out var file) && this.exa.fileOffset < file.data.Count)
                    {
                        var value = file.data[this.exa.fileOffset];
                        this.exa.fileOffset++;
                        return value;
                    }
                    throw new InvalidStateException(StringLookup.Get(-1968989346));
                case Register.GX:
                    return this.exa.g_x;
                case Register.GY:
                    return this.exa.g_y;
                case Register.GZ:
                    return this.exa.g_z;
                // GP is handled only as a write target. Reading it reports InvalidRead and returns
                // 0.
                case Register.GP:
                    this.exceptionCallback(this.exa, ErrorMessages.InvalidRead);
                    return new ExaValue(0);
                case Register.CO:
                    return this.exa.co;
                case Register.CI:
                    return this.exa.ci;
                default:
                    throw new InvalidStateException(StringLookup.Get(-1969045864));
            }
        }
        else if (op.Type == OperandType.Label)
        {
            // Looks labels up in the logic host's variables. Only Word labels can be read; other
            // label types report InvalidRead, unknown names report UnknownLabel, and both return
            // 0.
            if (TryLabel(this.Host(), op.Identifier, out var label))
            {
                if (label.type == LabelType.Word)
                {
                    return this.storyRunner.ReadWordLabel(label, false, this.exa.showEntLabels, true);
                }
                else
                {
                    this.exceptionCallback(this.exa, ErrorMessages.InvalidRead);
                    return new ExaValue(0);
                }
            }
            else
            {
                this.exceptionCallback(this.exa, ErrorMessages.UnknownLabel);
                return new ExaValue(0);
            }
        }

        throw new InvalidStateException(StringLookup.Get(-1968989317));
    }

    /// <summary>
    /// Every operand that is not a label counts as writable here, and CI is refused later in
    /// WriteValue. A label is writable while it is unlocked. An unknown label reports UnknownLabel
    /// and returns false.
    /// </summary>
    public bool IsWritable(Operand target)
    {
        if (target.EqualsRegister(Register.M))
        {
            return true;
        }
        else if (target.Type == OperandType.Label)
        {
            if (TryLabel(this.Host(), target.Identifier, out var label))
            {
                return !label.locked;
            }
            else
            {
                this.exceptionCallback(this.exa, ErrorMessages.UnknownLabel);
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    public void WriteInt(Operand target, int value)
    {
        this.WriteValue(target, new ExaValue(value));
    }

    public void WriteValue(Operand target, ExaValue value)
    {
        // An exa flagged forceClear ignores every write, including writes to M and to files.
        if (this.exa.forceClear) return;

        // Numbers are clamped to -9999..9999 before any target sees them, so 12000 is stored as
        // 9999. The graphics registers clamp further below.
        if (value.HasIntValue())
        {
            value = new ExaValue(Utility.Clamp(value.IntValue.Value, -9999, 9999));
        }

        if (target.Type == OperandType.Register)
        {
            switch (target.Register)
            {
                case Register.X:
                    this.exa.x = value;
                    break;
                case Register.T:
                    this.exa.t = value;
                    break;
                case Register.M:
                    // Puts the value in this exa's own M slot for a neighbour to take, marks the
                    // exa Writing, and calls wakeCallback.
                    this.exa.lastMemory = SimExaMemory.Writing;
                    this.exa.memory = value;
                    this.wakeCallback();
                    break;
                case Register.F:
                    if (!DictionaryHelper.TryGetValue<SimFile>(this.exa.HeldFile, out var file))
                    {
                        this.exceptionCallback(this.exa, ErrorMessages.NoFileHeld);
                        break;
                    }
                    if ((file.Flags & FileFlags.Writable) != FileFlags.Writable)
                    {
                        this.exceptionCallback(this.exa, ErrorMessages.CannotWriteFile);
                        break;
                    }
                    // Overwriting inside the file is always allowed. Writing at or past the end
                    // appends only while the file holds fewer than SimFile.maxFileSlots values;
                    // with the offset equal to Count and Count at that limit, the write reports
                    // FileFull.
                    if (this.exa.fileOffset >= file.data.Count && file.data.Count >= SimFile.maxFileSlots)
                    {
                        this.exceptionCallback(this.exa, ErrorMessages.FileFull);
                        break;
                    }
                    if (this.exa.fileOffset < file.data.Count)
                    {
                        file.data[this.exa.fileOffset] = value;
                    }
                    else
                    {
                        file.data.Add(value);
                    }
                    // The offset moves forward after both overwriting and appending, so
                    // back-to-back writes fill successive slots.
                    this.exa.fileOffset++;
                    break;
                case Register.GX:
                    // Values that are not numbers are dropped without an error. Numbers are
                    // clamped per axis: X to -10..120, Y to -10..100, Z to -9..9.
                    if (!value.HasIntValue()) break;
                    this.exa.g_x = Utility.Clamp(value.IntValue.Value, -10, 120);
                    break;
                case Register.GY:
                    if (!value.HasIntValue()) break;
                    this.exa.g_y = Utility.Clamp(value.IntValue.Value, -10, 100);
                    break;
                case Register.GZ:
                    if (!value.HasIntValue()) break;
                    this.exa.g_z = Utility.Clamp(value.IntValue.Value, -9, 9);
                    break;
                case Register.GP:
                    // GP accepts only numbers from 0 to 999; anything else is dropped without an
                    // error.
                    if (!value.HasIntValue()) break;
                    if (value.IntValue.Value < 0) break;
                    if (value.IntValue.Value >= 1000) break;
                    {
                        // Mode 3 passes the last two decimal digits (value % 100, so 345 gives 45)
                        // as a row to walkingBug.SetRowBits. Modes 0, 1 and 2 clear, set or toggle
                        // one g_p entry, at an index built from Digit(v,1)*10 + Digit(v,2). Any
                        // other mode is dropped.
                        int mode = Sim.Digit(value.IntValue.Value, 3);
                        if (mode == 3)
                        {
                            int row = value.IntValue.Value % 100;
                            SpecialPuzzleLogics.walkingBug.SetRowBits(this.exa.g_p, row);
                            break;
                        }
                        else
                        {
                            int tens = Sim.Digit(value.IntValue.Value, 2);
                            int index = Sim.Digit(value.IntValue.Value, 1) * 10 + tens;
                            if (mode == 0)
                            {
                                this.exa.g_p[index] = false;
                            }
                            else if (mode == 1)
                            {
                                this.exa.g_p[index] = true;
                            }
                            else if (mode == 2)
                            {
                                this.exa.g_p[index] = !this.exa.g_p[index];
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    break;
                case Register.CO:
                    if (!value.HasIntValue()) break;
                    this.exa.co = value.IntValue.Value;
                    break;
                // CI is read-only: a write reports CannotWriteRegister and leaves CI unchanged.
                case Register.CI:
                    this.exceptionCallback(this.exa, ErrorMessages.CannotWriteRegister);
                    break;
                default:
                    throw new InvalidStateException(StringLookup.Get(-1969045864));
            }
        }
        else if (target.Type == OperandType.Label)
        {
            // Label writes are not applied here. They are queued on the shared batch list along
            // with the writing exa, and the label is locked, so IsWritable returns false for it
            // afterwards.
            if (TryLabel(this.Host(), target.Identifier, out var label))
            {
                this.batchList.Add(new BatchedMemoryChange(label, value, this.exa));
                label.locked = true;
            }
            else
            {
                this.exceptionCallback(this.exa, ErrorMessages.UnknownLabel);
            }
        }
        else
        {
            throw new InvalidStateException(StringLookup.Get(-1968989440));
        }
    }

    /// <summary>
    /// Searches host.vars one by one for an exact id match. If ids repeat, the first match wins; if
    /// none matches, label is set to null.
    /// </summary>
    private static bool TryLabel(SimHost host, string id, out Label label)
    {
        foreach (var l in host.vars)
        {
            if (l.id == id)
            {
                label = l;
                return true;
            }
        }

        label = null;
        return false;
    }
}

/// <summary>
/// A colour with float RGBA channels. FromBytes maps each 0..255 byte to 0..1, so 128 becomes about
/// 0.502.
/// </summary>
public struct Color4
{
    public float Red;
    public float Green;
    public float Blue;
    public float Alpha;

    public Color4(float r, float g, float b, float a)
    {
        this.Red = r;
        this.Green = g;
        this.Blue = b;
        this.Alpha = a;
    }

    public static Color4 FromBytes(byte r, byte g, byte b, byte a)
    {
        Color4 color;
        color.Red = r / 255f;
        color.Green = g / 255f;
        color.Blue = b / 255f;
        color.Alpha = a / 255f;

        return color;
    }

    /// <summary>
    /// Interpolates each channel on its own and does not clamp t, so a t outside 0..1 extrapolates.
    /// For example, t = 0.25 between 0 and 1 gives 0.25.
    /// </summary>
    public static Color4 Lerp(Color4 a, Color4 b, float t)
    {
        return new Color4(LerpChannel(a.Red, b.Red, t), LerpChannel(a.Green, b.Green, t), LerpChannel(a.Blue, b.Blue, t), LerpChannel(a.Alpha, b.Alpha, t));
    }

    public static float LerpChannel(float a, float b, float t)
    {
        // Written as (1-t)*a + t*b, so t = 1 returns b exactly.
        return ((1.0f - t) * a) + (t * b);
    }
}

/// <summary>
/// Plain data; the constructor copies each argument into the matching public field without checking
/// it.
/// </summary>
public sealed class MenuItem
{
    public string Title;
    public Texture Icon;
    public int Cost;
    public int Level;
    public int Amount;
    public float Weight;
    public ItemEffect Effect;

    public MenuItem(string title, Texture icon, int cost, int level, int amount, float weight, ItemEffect effect)
    {
        this.Title = title;
        this.Icon = icon;
        this.Cost = cost;
        this.Level = level;
        this.Amount = amount;
        this.Weight = weight;
        this.Effect = effect;
    }
}

/// <summary>
/// An expression node made only of public fields. IsEnabled starts true, while Callee, Arguments
/// and Values start null.
/// </summary>
public sealed class CallNode : Expression
{
    public Expression Callee;
    public System.Collections.Generic.IList<Expression> Arguments;
    public bool IsNew;
    public JsValue[] Values;
    public bool IsEnabled = true;
}
