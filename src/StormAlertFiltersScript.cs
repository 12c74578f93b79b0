/*
 * Keeps the storm alert filters for zones and rewards as on/off flags in PlayerPrefs, and lets
 * other code ask whether a zone or reward name passes. Every key reads as on until a toggle writes
 * 0, so nothing is filtered out at first. The toggle handlers write straight to PlayerPrefs, and
 * refreshUI copies the stored flags onto the toggles once.
 */
using UnityEngine;
using UnityEngine.UI;

public class StormAlertFiltersScript : MonoBehaviour
{

    public Toggle filterSW;
    public Toggle filterPlank;
    public Toggle filterCV;
    public Toggle filterTP;
    public Toggle filterDrops;
    public Toggle filterBottles;
    public Toggle filterEyes;
    public Toggle filterShards;
    public Toggle filterAmp;
    public Toggle filterFrost;
    public Toggle filterFire;
    public WhiteCat.Tween.Tweener tweener;
    public GameObject expandIcon;
    public GameObject collapseIcon;
    /// <summary>
    /// Each key holds 1 for on and 0 for off. The zone and reward setters and readers treat the
    /// keys the same way, so a key works with either pair.
    /// </summary>
    private static string FILTER_SW = "STORM_FILTER_ZONE_SW";
    private static string FILTER_PL = "STORM_FILTER_ZONE_PL";
    private static string FILTER_CV = "STORM_FILTER_ZONE_CV";
    private static string FILTER_TP = "STORM_FILTER_ZONE_TP";
    private static string FILTER_DROPS = "STORM_FILTER_REWARD_DROPS";
    private static string FILTER_BOTTLES = "STORM_FILTER_REWARD_BOTTLES";
    private static string FILTER_EYES = "STORM_FILTER_REWARD_EYES";
    private static string FILTER_SHARDS = "STORM_FILTER_REWARD_SHARDS";
    private static string FILTER_AMP = "STORM_FILTER_REWARD_AMP";
    private static string FILTER_FROST = "STORM_FILTER_REWARD_FROST";
    private static string FILTER_FIRE = "STORM_FILTER_REWARD_FIRE";
    private bool expanded = false;
    bool refreshed;

    public void refreshUI()
    {
        // Runs only once per instance, so later PlayerPrefs changes made outside these toggles do
        // not reach the UI.
        if (refreshed )
        {
            return;
        }
        filterSW.isOn = isZoneOn(FILTER_SW);
        filterPlank.isOn = isZoneOn(FILTER_PL);
        filterCV.isOn = isZoneOn(FILTER_CV);
        filterTP.isOn = isZoneOn(FILTER_TP);
        filterDrops.isOn = isRewardOn(FILTER_DROPS);
        filterBottles.isOn = isRewardOn(FILTER_BOTTLES);
        filterEyes.isOn = isRewardOn(FILTER_EYES);
        filterShards.isOn = isRewardOn(FILTER_SHARDS);
        filterAmp.isOn = isRewardOn(FILTER_AMP);
        filterFrost.isOn = isRewardOn(FILTER_FROST);
        filterFire.isOn = isRewardOn(FILTER_FIRE);
        refreshed = true;
    }

    /// <summary>
    /// Checks the name by substring in a fixed order and uses the first match. For example, "2x
    /// Storm Shard" reads the shards key, and a reward that matches none of them always passes.
    /// </summary>
    public bool isRewardOnName(string reward)
    {
        if (reward.Contains("Pure Drop of Rain"))
        {
            return isRewardOn(FILTER_DROPS);
        }
        if (reward.Contains("Lightning in a Bottle"))
        {
            return isRewardOn(FILTER_BOTTLES);
        }
        if (reward.Contains("Eye of the Storm"))
        {
            return isRewardOn(FILTER_EYES);
        }
        if (reward.Contains("Storm Shard"))
        {
            return isRewardOn(FILTER_SHARDS);
        }
        if (reward.Contains("AMP-UP!"))
        {
            return isRewardOn(FILTER_AMP);
        }
        if (reward.Contains("FROST-UP!"))
        {
            return isRewardOn(FILTER_FROST);
        }
        if (reward.Contains("FIRE-UP!"))
        {
            return isRewardOn(FILTER_FIRE);
        }
        return true;
    }

    /// <summary>
    /// Needs an exact zone name; any other name, including one in a different case, follows the
    /// Stonewood filter.
    /// </summary>
    public bool isZoneOnName(string zoneName)
    {
        switch (zoneName) {
            case "Stonewood":
                return isZoneOn(FILTER_SW);
            case "Plankerton":
                return isZoneOn(FILTER_PL);
            case "Canny Valley":
                return isZoneOn(FILTER_CV);
            case "Twine Peaks":
                return isZoneOn(FILTER_TP);
            default:
                return isZoneOn(FILTER_SW);
        }
    }

    /// <summary>
    /// AMP, FROST and FIRE are reward keys written through setZoneEnabled, which stores the same 1
    /// or 0 as setRewardEnabled.
    /// </summary>
    public void filterToggledAmp(bool value)
    {
        setZoneEnabled(FILTER_AMP, value);
    }

    public void filterToggledFrost(bool value)
    {
        setZoneEnabled(FILTER_FROST, value);
    }

    public void filterToggledFire(bool value)
    {
        setZoneEnabled(FILTER_FIRE, value);
    }

    public void zoneToggledSW( bool value)
    {
        setZoneEnabled(FILTER_SW, value);
    }

    public void zoneToggledPL(bool value)
    {
        setZoneEnabled(FILTER_PL, value);
    }

    public void zoneToggledCV(bool value)
    {
        setZoneEnabled(FILTER_CV, value);
    }

    public void zoneToggledTP(bool value)
    {
        setZoneEnabled(FILTER_TP, value);
    }

    public void rewardToggledDrops( bool value)
    {
        setRewardEnabled(FILTER_DROPS, value);
    }

    public void rewardToggledBottles( bool value)
    {
        setRewardEnabled(FILTER_BOTTLES, value);
    }

    public void rewardToggledEyes(bool value)
    {
        setRewardEnabled(FILTER_EYES, value);
    }

    public void rewardToggledShards( bool value)
    {
        setRewardEnabled(FILTER_SHARDS, value);
    }

    /// <summary>
    /// The icons are set from the state before it flips. Starting collapsed, the first click hides
    /// the expand icon, shows the collapse icon and marks the panel as expanded.
    /// </summary>
    public void expandClicked()
    {
        expandIcon.SetActive(expanded);
        collapseIcon.SetActive(!expanded);
        expanded = !expanded;
        tweener.enabled = true;
    }

    public void setZoneEnabled( string key, bool value)
    {
        PlayerPrefs.SetInt(key, (value) ? 1 : 0);
    }

    public void setRewardEnabled(string key, bool value)
    {
        PlayerPrefs.SetInt(key, (value) ? 1 : 0);
    }

    public bool isRewardOn( string key)
    {
        return PlayerPrefs.GetInt(key, 1) == 1;
    }

    public bool isZoneOn(string key) {
        return PlayerPrefs.GetInt(key, 1) == 1;
    }
}
