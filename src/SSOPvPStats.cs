/*
 * Stats for one PvP mode and platform, sortable so that weekly modes come before all-time ones.
 * CompareTo ranks each entry by kind through getSortValue, then by platform text when the ranks
 * tie.
 */
using System;

[Serializable]
public class SSOPvPStats : IComparable<SSOPvPStats>
{
    public string kind;
    public string platform;
    public int wins;
    public int second_place;
    public int third_place;
    public int matches_played;
    public double win_percentage;
    public int kills;
    public double kills_per_match;
    public double kd_ratio;
    public int score;

    /// <summary>
    /// Example: weekly_duos (rank 2) precedes solo (rank 4) on any platform, and two solo entries
    /// order by platform string. A null kind or a null platform on this entry throws.
    /// </summary>
    public int CompareTo(SSOPvPStats other)
    {
        int thisIndex = getSortValue(this);
        int otherIndex = getSortValue(other);
        if (thisIndex == otherIndex)
            return this.platform.CompareTo(other.platform);
        return thisIndex.CompareTo(otherIndex);
    }

    private int getSortValue(SSOPvPStats target)
    {
        if (target.kind.Equals("weekly"))
            return 0;
        if (target.kind.Equals("weekly_solo"))
            return 1;
        if (target.kind.Equals("weekly_duos"))
            return 2;
        if (target.kind.Equals("weekly_squads"))
            return 3;
        if (target.kind.Equals("solo"))
            return 4;
        if (target.kind.Equals("duos"))
            return 5;
        if (target.kind.Equals("squads"))
            return 6;
        // Any unrecognized kind, including differently cased text, gets rank 7 and sorts last,
        // because Equals here is case-sensitive.
        return 7;
    }
}
