using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A host of the network: a rectangle of cells holding up to its capacity of exas and files, with
/// links to other hosts, registers and labels.
/// </summary>
public class SimHost
{
    /// <summary>
    /// Carry for exas whose M is not Normal (Sim.Carry is the Normal one).
    /// </summary>
    public bool Carry;

    public readonly List<Label> vars = new List<Label>();

    /// <summary>
    /// The host's own picture; hosts of the network data have none.
    /// </summary>
    public Texture Texture;

    public Range2 Bounds;

    public Vector2 TextureOffset;

    public bool IsFlipped;

    public LocString Title;

    /// <summary>
    /// The links with an end on this host.
    /// </summary>
    public readonly List<SimHostLink> Links = new List<SimHostLink>();

    public string Name;

    public HostLabelSide LabelSide;

    public List<HostSprite> Sprites = new List<HostSprite>();

    public Color LabelColor = Color.White;

    public Vector2 LabelOffset;

    public bool IsCompact;

    public Vector2 DrawOffset;

    public List<SimRegister> Registers = new List<SimRegister>();

    public bool IsVertical;

    public bool IsHidden;

    private readonly int capacity;

    private readonly List<SimEntity> entities;

    /// <param name="entities">The simulation's entities, of which this host's are those on it.</param>
    public SimHost(string name, Range2 bounds, int capacity, List<SimEntity> entities)
    {
        this.Name = name;
        this.Title = new LocString(name);
        this.Bounds = bounds;
        this.capacity = capacity;
        this.entities = entities;
    }

    /// <summary>
    /// True for a host drawn as its own picture in place of its contents. Hosts of the network
    /// data have no picture, so their contents are drawn.
    /// </summary>
    public bool IsVisible(bool a) => false;

    public IEnumerable<SimEntity> GetEntities() => this.entities.Where(e => e.GetHost() == this);

    public int GetCapacity() => this.capacity;

    /// <summary>
    /// The first cell with no register and no exa or file that is still in the network, or
    /// nothing when the host is full.
    /// </summary>
    public Maybe<Index2> FindFreeCell()
    {
        var taken = this.GetEntities().Where(e => !(e is SimExa exa && exa.HasLeft)).Select(e => e.GetPosition()).ToList();
        if (taken.Count >= this.capacity)
        {
            return EmptyHolder.None;
        }
        return Utility.FindFirst(this.Bounds.Indexes, cell => !taken.Contains(cell) && !this.Registers.Any(r => r.Position == cell));
    }
}
