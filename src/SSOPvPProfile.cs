/*
 * PvP profile: username, staleness flag, and a holder of lifetime and per-category stats.
 */
using System;

[Serializable]
public class SSOPvPProfile
{
    public string username;
    public bool stale;
    public SSOPvPStatsHolder stats;
}
