/*
 * Identifies an Exa or a file by kind, optional hostname and number; the factories build Exa ids
 * and file ids with no host (movable) or with one (immovable). Equality needs the same kind. Exa
 * ids then match on Number alone, and every other kind matches on both Hostname and Number. Equals
 * defers to ==. DebuggerDisplay formats the id by kind and throws for any kind other than Exa or
 * File.
 */
using System.Diagnostics;

[DebuggerDisplay("{DebuggerDisplay}")]
public struct EntityID
{
    public readonly EntityKind Type;
    public readonly Maybe<string> Hostname;
    public readonly int Number;

    #region Methods
    public EntityID(EntityKind type, Maybe<string> hostname, int number)
    {
        Type = type;
        Hostname = hostname;
        Number = number;
    }

    public static EntityID Exa(int number)
    {
        return new EntityID(EntityKind.Exa, EmptyHolder.None, number);
    }

    public static EntityID MovableFile(int fileID)
    {
        return new EntityID(EntityKind.File, EmptyHolder.None, fileID);
    }

    public static EntityID ImmovableFile(string hostname, int fileID)
    {
        return new EntityID(EntityKind.File, hostname, fileID);
    }

    public override bool Equals(object obj)
    {
        return obj is EntityID && (EntityID)obj == this;
    }

    public override int GetHashCode()
    {
        int hash = 17;
        hash = hash * 23 + Number.GetHashCode();
        if (Hostname.HasValue())
        {
            // Type is not hashed, so ids of different kinds with equal numbers can share a hash;
            // equality then tells them apart.
            hash = (hash * 23) + Hostname.GetHashCode();
        }
        return hash;
    }

    public static bool operator ==(EntityID a, EntityID b)
    {
        if (a.Type == b.Type)
        {
            switch (a.Type)
            {
                case EntityKind.Exa:
                    return a.Number == b.Number;
                default:
                    return a.Hostname == b.Hostname && a.Number == b.Number;
            }
        }

        return false;
    }

    public static bool operator !=(EntityID a, EntityID b)
    {
        return !(a == b);
    }

    public string DebuggerDisplay
    {
        get
        {
            switch (Type)
            {
                case EntityKind.Exa:
                    return string.Format(StringLookup.Get(-1969089858), Number);
                case EntityKind.File:
                    if (Hostname.HasValue())
                    {
                        return string.Format(StringLookup.Get(-1969089724), Number, Hostname.GetValue());
                    }
                    else
                    {
                        return string.Format(StringLookup.Get(-1969089668), Number);
                    }
                default:
                    throw new InvalidStateException(StringLookup.Get(-1969045864));
            }
        }
    }
    #endregion
}
