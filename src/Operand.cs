using System;
using System.Globalization;

/// <summary>
/// One operand of an instruction: a number, a register or a name.
/// </summary>
public class Operand
{
    /// <summary>
    /// The absent operand: the number 0, which is no register.
    /// </summary>
    public static readonly Operand None = new Operand { Type = OperandType.Immediate };

    public OperandType Type;

    public int Immediate;

    public Register Register;

    public string Identifier;

    /// <summary>
    /// A number such as "-12" is Immediate, a register name such as "GX" is Register, and any
    /// other word is a Label with that identifier.
    /// </summary>
    public static Operand Parse(string word)
    {
        int number;
        Register register;
        if (int.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number))
        {
            return new Operand { Type = OperandType.Immediate, Immediate = number };
        }
        if (Enum.TryParse(word, false, out register) && register.ToString() == word)
        {
            return new Operand { Type = OperandType.Register, Register = register };
        }
        return new Operand { Type = OperandType.Label, Identifier = word };
    }

    public bool EqualsRegister(Register register)
    {
        return this.Type == OperandType.Register && this.Register == register;
    }
}
