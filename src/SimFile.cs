using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A file: a list of values, on a host's cell or held by an exa.
/// </summary>
public class SimFile : SimEntity
{
    /// <summary>
    /// The most values a file holds.
    /// </summary>
    public static readonly int maxFileSlots = 999;

    public readonly List<ExaValue> data;

    public FileFlags Flags;

    /// <summary>
    /// True in the cycle the file was dropped.
    /// </summary>
    public bool IsJustDropped;

    public Team Team = Team.Neutral;

    public int Variant;

    public readonly FileContents Contents;

    public Texture Icon = Assets.Textures.Files.SmallFile;

    private readonly int id;

    public SimFile(int id, FileFlags flags, IEnumerable<ExaValue> values)
    {
        this.id = id;
        this.Flags = flags;
        this.data = new List<ExaValue>(values);
        this.Contents = new FileContents(this.data);
    }

    /// <summary>
    /// The files of a network belong to a host each; none is global.
    /// </summary>
    public bool IsGlobal() => false;

    public override EntityID GetId() => EntityID.MovableFile(this.id);

    public override string GetDisplayName(Team team) => this.id.ToString(CultureInfo.InvariantCulture);
}
