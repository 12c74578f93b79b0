/*
 * Pairs lifetime PvP totals with a list of per-mode category stats.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SSOPvPStatsHolder
{
    public SSOLifetimePvPStats lifetime;
    public List<SSOPvPStats> categories;
}
