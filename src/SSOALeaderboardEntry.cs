/*
 * Serializable leaderboard row: a player's username, platform and kind, plus placement counts and
 * kills. Ratios and percentages are stored as given and not computed here.
 */
using System;

[Serializable]
public class SSOALeaderboardEntry
{
    public string kind;
    public string platform;
    public string username;
    public int score;
    public int wins;
    public int second_place;
    public int third_place;
    public int kills;
    public double kd_ratio;
    public double kills_per_match;
    public int matches_played;
    public double win_percentage;
}
