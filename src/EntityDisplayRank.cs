/*
 * Orders display ranks by Tier and breaks ties by Order, so a lower tier always sorts first
 * whatever its Order. Tiers of 9000 or more count as at or above the threshold, and DefaultRank
 * (9000) and ExtraRank (9001) both do.
 */
using System;

public struct EntityDisplayRank : IComparable<EntityDisplayRank>
{
    public readonly int Tier;
    public readonly int Order;

    private static readonly int SpecialDisplayRankThreshold = 9000;
    public static readonly int DefaultRank = 9000;
    public static readonly int ExtraRank = 9001;

    #region Methods
    public EntityDisplayRank(int tier, int order)
    {
        Tier = tier;
        Order = order;
    }

    public int CompareTo(EntityDisplayRank other)
    {
        if (Tier < other.Tier)
        {
            return -1;
        }
        else if (Tier > other.Tier)
        {
            return 1;
        }
        else
        {
            return Order.CompareTo(other.Order);
        }
    }

    public bool IsAtOrAboveThreshold()
    {
        return Tier >= SpecialDisplayRankThreshold;
    }
    #endregion
}
