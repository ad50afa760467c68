using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using SDL2;

public class Operand
{
    public static Operand None;

    public OperandType Type;

    public int Immediate;

    public Register Register;

    public string Identifier;

    public bool EqualsRegister(Register register) => throw new NotImplementedException();
}
