/// <summary>
/// The errors that crash an exa.
/// </summary>
public static class ErrorMessages
{
    /// <summary>
    /// These are static readonly fields rather than constants, so code in other assemblies reads
    /// the text at run time instead of copying it in at compile time.
    /// </summary>
    public static readonly string NoFileHeld = "NO FILE IS HELD";

    public static readonly string EndOfFile = "CANNOT READ PAST END OF FILE";

    public static readonly string NumericValueRequired = "NUMERIC VALUE REQUIRED";

    public static readonly string InvalidRead = "CANNOT READ FROM THIS REGISTER";

    public static readonly string UnknownLabel = "UNKNOWN LABEL";

    public static readonly string CannotWriteFile = "CANNOT WRITE TO THIS FILE";

    public static readonly string FileFull = "FILE IS FULL";

    public static readonly string CannotWriteRegister = "CANNOT WRITE TO THIS REGISTER";

    public static readonly string InvalidInstruction = "INVALID INSTRUCTION";

    public static readonly string DivideByZero = "DIVIDE BY ZERO";

    public static readonly string InvalidLink = "INVALID LINK ID";

    public static readonly string AlreadyHoldingFile = "ALREADY HOLDING A FILE";

    public static readonly string FileNotFound = "INVALID FILE ID";
}
