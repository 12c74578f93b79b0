/*
 * PvE account stats: levels, research and per-mode cooldown counters, each counter paired with the
 * time it next resets. Every field has an initializer. Strings start empty and counts start at -1,
 * so a freshly constructed object holds no null strings.
 */
using System;

[Serializable]
public class SSOPvEStats
{
    /// <summary>
    /// Level and progress values are kept as strings, so any numeric use needs parsing first.
    /// </summary>
    public string commander_level = string.Empty;
    public string zones_completed = string.Empty;
    public string collection_book_level = string.Empty;
    public string dailies_reset_at = string.Empty;

    /// <summary>
    /// -1 marks a count that was never filled in, distinct from a real zero, so check for a
    /// negative value before showing or adding it.
    /// </summary>
    public int stored_research = -1;
    public string uncollected_research = string.Empty;
    public string research_capped_at = string.Empty;

    /// <summary>
    /// Each cooldown counter pairs with a next_*_reset_at string. Adding a mode means adding both
    /// fields with the same -1 and empty defaults.
    /// </summary>
    public int halloween_cooldowns = -1;
    public string next_halloween_reset_at = string.Empty;
    public int alert_cooldowns = -1;
    public string next_alert_reset_at = string.Empty;
    public int native_storm_cooldowns = -1;
    public string next_native_storm_reset_at = string.Empty;
    public int storm_cooldowns = -1;
    public string next_storm_reset_at = string.Empty;
    public int group_cooldowns = -1;
    public string next_group_reset_at = string.Empty;
    public int mega_alert_cooldowns = -1;
    public string next_mega_alert_reset_at = string.Empty;
    public int miniboss_cooldowns = -1;
    public string next_miniboss_reset_at = string.Empty;
    public int survival_3_cooldowns = -1;
    public string next_survival_3_reset_at = string.Empty;
    public int survival_7_cooldowns = -1;
    public string next_survival_7_reset_at = string.Empty;
    public int fire_storm_cooldowns = -1;
    public string next_fire_storm_reset_at = string.Empty;
    public int nature_storm_cooldowns = -1;
    public string next_nature_storm_reset_at = string.Empty;
    public int water_storm_cooldowns = -1;
    public string next_water_storm_reset_at = string.Empty;
    public int horde_cooldowns = -1;
    public string next_horde_reset_at = string.Empty;
}
