/*
 * Per-player match counters, sorted so that more kills rank first, then more hits, then fewer
 * deaths.
 */
using System;

public class PlayerStats : IComparable<PlayerStats>
{
    public BaseHeli player;
    public int rank;
    public bool isWin;
    public int kills;
    public int deaths;
    public int hits;
    public int crates;

    public PlayerStats(BaseHeli player)
    {
        this.player = player;
    }

    public int CompareTo(PlayerStats other)
    {
        if (kills != other.kills)
        {
            // The operands are swapped to sort in descending order.
            return other.kills.CompareTo(kills);
        }
        if (hits != other.hits)
        {
            return other.hits.CompareTo(hits);
        }
        return deaths.CompareTo(other.deaths);
    }
}
