/*
 * Top-level PvE profile joining username, power level, staleness flag, stats and quests.
 */
using System;

[Serializable]
public class SSOPvEProfile
{
    public string username;
    public double power_level;
    public bool stale;
    public SSOPvEStats stats;
    public SSOPvEQuests quests;
}
