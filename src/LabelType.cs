/// <summary>
/// The kind of a host label. Word labels hold one value that exas read and write.
/// </summary>
public enum LabelType
{
    Word
}
