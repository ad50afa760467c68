/// <summary>
/// Whether a register's value is shown (Readable) or not (WriteOnly).
/// </summary>
public enum RegisterKind
{
    Readable,
    WriteOnly
}
