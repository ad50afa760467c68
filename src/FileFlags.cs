using System;

/// <summary>
/// What may be done to a file: exas may write it (Writable), the player may edit it (Editable).
/// </summary>
[Flags]
public enum FileFlags
{
    Writable = 1,
    Editable = 2
}
