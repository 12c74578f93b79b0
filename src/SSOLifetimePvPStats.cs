/*
 * Lifetime PvP totals for one player. It has the same fields as SSOPvPStats but no CompareTo, so
 * it has no defined sort order.
 */
using System;

[Serializable]
public class SSOLifetimePvPStats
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
}
