/// <summary>
/// What an operand is: a number, a register or a name (host label or mark).
/// </summary>
public enum OperandType
{
    Immediate,
    Register,
    Label
}
