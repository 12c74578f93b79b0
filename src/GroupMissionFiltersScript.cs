/*
 * Keeps two sets of saved filters for group missions: one for mission rewards and one for alert
 * rewards. Each is stored as 1 or 0 in PlayerPrefs under GROUP_ keys and read with a default of 1,
 * so unsaved filters count as on. refreshUI loads every toggle from those keys once. isZoneOnName,
 * isRewardOnName and isAlertOnName turn a displayed name into one of the keys. The rarity keys
 * belong to the alert set but are read by both reward checks, so the alert Rare and Epic toggles
 * also filter mission rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;
using TMPro;

public class GroupMissionFiltersScript : MonoBehaviour
{
    // alerts
    public Toggle filterSW;
    /// <summary>
    /// Zone and mission-reward toggles, stored under the GROUP_FILTERZONE and GROUP_FILTERREWARD
    /// keys.
    /// </summary>
    public Toggle filterPlank;
    public Toggle filterCV;
    public Toggle filterTP;

    public Toggle filterSchXP;
    public Toggle filterHeroXP;
    public Toggle filterSurvXP;

    public Toggle filterMiniLlama;
    public Toggle filterDrops;
    public Toggle filterBottles;
    public Toggle filterEyes;
    public Toggle filterShards;

    /// <summary>
    /// Alert toggles; the rarity and perk ones have no mission-reward counterpart.
    /// </summary>
    public Toggle alertfilterSchXP;
    public Toggle alertfilterHeroXP;
    public Toggle alertfilterSurvXP;

    public Toggle alertfilterMiniLlama;
    public Toggle alertfilterDrops;
    public Toggle alertfilterBottles;
    public Toggle alertfilterEyes;
    public Toggle alertfilterShards;

    public Toggle alertfilterRare;
    public Toggle alertfilterEpic;

    public Toggle alertfilterRePerk;
    public Toggle alertfilterPerkUp;



    public Tweener tweener;
    public GameObject expandIcon;
    public GameObject collapseIcon;

    /// <summary>
    /// Flipped on each expandClicked call; starts collapsed.
    /// </summary>
    private bool expanded = false;
    /// <summary>
    /// Makes refreshUI load the toggles at most once per instance.
    /// </summary>
    private bool refreshed = false;
    /// <summary>
    /// These keys differ from the FILTER_ keys in AlertFiltersScript, so the two screens save
    /// independently.
    /// </summary>
    static string FILTER_SW = "GROUP_FILTERZONE_SW";
    static string FILTER_PL = "GROUP_FILTERZONE_PL";
    static string FILTER_CV = "GROUP_FILTERZONE_CV";
    static string FILTER_TP = "GROUP_FILTERZONE_TP";

    static string FILTER_SCHXP = "GROUP_FILTERREWARD_SCHXP";
    static string FILTER_HEROXP = "GROUP_FILTERREWARD_HEROXP";
    static string FILTER_SURVXP = "GROUP_FILTERREWARD_SURVXP";

    static string FILTER_MINILLAMA = "GROUP_FILTERREWARD_MINILLAMA";
    static string FILTER_DROPS = "GROUP_FILTERREWARD_DROPS";
    static string FILTER_BOTTLES = "GROUP_FILTERREWARD_BOTTLES";
    static string FILTER_EYES = "GROUP_FILTERREWARD_EYES";
    static string FILTER_SHARDS = "GROUP_FILTERREWARD_SHARDS";

    static string ALERT_FILTER_SCHXP = "GROUP_FILTER_ALERT_SCHXP";
    static string ALERT_FILTER_HEROXP = "GROUP_FILTER_ALERT_HEROXP";
    static string ALERT_FILTER_SURVXP = "GROUP_FILTER_ALERT_SURVXP";

    static string ALERT_FILTER_MINILLAMA = "GROUP_FILTER_ALERT_MINILLAMA";
    static string ALERT_FILTER_DROPS = "GROUP_FILTER_ALERT_DROPS";
    static string ALERT_FILTER_BOTTLES = "GROUP_FILTER_ALERT_BOTTLES";
    static string ALERT_FILTER_EYES = "GROUP_FILTER_ALERT_EYES";
    static string ALERT_FILTER_SHARDS = "GROUP_FILTER_ALERT_SHARDS";

    /// <summary>
    /// The rarity and perk keys lack the ALERT_ part in their stored names, yet isRewardOnName
    /// reads the rarity ones as well.
    /// </summary>
    static string ALERT_FILTER_RARITY_RARE = "GROUP_FILTER_RARITY_RARE";
    static string ALERT_FILTER_RARITY_EPIC = "GROUP_FILTER_RARITY_EPIC";

    static string ALERT_FILTER_SHOW_REPERK = "GROUP_FILTER_SHOW_REPERK";
    static string ALERT_FILTER_SHOW_PERKUP = "GROUP_FILTER_SHOW_PERKUP";




    /// <summary>
    /// Assigning isOn raises onValueChanged when the value changes, so any handler bound to a
    /// toggle runs with the value just read.
    /// </summary>
    public void refreshUI()
    {
        if(refreshed)
        {
            return;
        }
        filterSW.isOn = isZoneOn(FILTER_SW);
        filterPlank.isOn = isZoneOn(FILTER_PL);
        filterCV.isOn = isZoneOn(FILTER_CV);
        filterTP.isOn = isZoneOn(FILTER_TP);

        filterSchXP.isOn = isRewardOn(FILTER_SCHXP);
        filterHeroXP.isOn = isRewardOn(FILTER_HEROXP);
        filterSurvXP.isOn = isRewardOn(FILTER_SURVXP);

        filterMiniLlama.isOn = isRewardOn(FILTER_MINILLAMA);
        filterDrops.isOn = isRewardOn(FILTER_DROPS);
        filterBottles.isOn = isRewardOn(FILTER_BOTTLES);
        filterEyes.isOn = isRewardOn(FILTER_EYES);
        filterShards.isOn = isRewardOn(FILTER_SHARDS);

        alertfilterSchXP.isOn = isRewardOn(ALERT_FILTER_SCHXP);
        alertfilterHeroXP.isOn = isRewardOn(ALERT_FILTER_HEROXP);
        alertfilterSurvXP.isOn = isRewardOn(ALERT_FILTER_SURVXP);

        alertfilterMiniLlama.isOn = isRewardOn(ALERT_FILTER_MINILLAMA);
        alertfilterDrops.isOn = isRewardOn(ALERT_FILTER_DROPS);
        alertfilterBottles.isOn = isRewardOn(ALERT_FILTER_BOTTLES);
        alertfilterEyes.isOn = isRewardOn(ALERT_FILTER_EYES);
        alertfilterShards.isOn = isRewardOn(ALERT_FILTER_SHARDS);

        alertfilterRare.isOn = isRewardOn(ALERT_FILTER_RARITY_RARE);
        alertfilterEpic.isOn = isRewardOn(ALERT_FILTER_RARITY_EPIC);

        alertfilterRePerk.isOn = isRewardOn(ALERT_FILTER_SHOW_REPERK);
        alertfilterPerkUp.isOn = isRewardOn(ALERT_FILTER_SHOW_PERKUP);



        refreshed = true;
    }
    public bool isAlertOnName(string reward)
    {
        // The perk checks can only let a name through. With the perk filter off, the name
        // continues down the list.
        if(reward.Contains("RE-PERK")  && isRewardOn(ALERT_FILTER_SHOW_REPERK))
        {
            return true;
        }
        if (reward.Contains("PERK-UP") && isRewardOn(ALERT_FILTER_SHOW_PERKUP))
        {
            return true;
        }

        // xp
        if (reward.Contains("Hero XP"))
        {
            // The first matching phrase wins: "Hero XP (Rare)" follows the alert Hero XP toggle
            // alone.
            return isRewardOn(ALERT_FILTER_HEROXP);
        }
        if (reward.Contains("Schematic XP"))
        {
            return isRewardOn(ALERT_FILTER_SCHXP);
        }
        if (reward.Contains("Survivor XP"))
        {
            return isRewardOn(ALERT_FILTER_SURVXP);
        }
        // ll
        if (reward.Contains("Mini Reward Llama"))
        {
            return isRewardOn(ALERT_FILTER_MINILLAMA);
        }
        if (reward.Contains("Pure Drop of Rain"))
        {
            return isRewardOn(ALERT_FILTER_DROPS);
        }
        if (reward.Contains("Lightning in a Bottle"))
        {
            return isRewardOn(ALERT_FILTER_BOTTLES);
        }
        if (reward.Contains("Eye of the Storm"))
        {
            return isRewardOn(ALERT_FILTER_EYES);
        }

        if (reward.Contains("Storm Shard"))
        {
            return isRewardOn(ALERT_FILTER_SHARDS);
        }

        // Rarity decides only when no named reward above matched.
        if (reward.Contains("(Rare)"))
        {
            return isRewardOn(ALERT_FILTER_RARITY_RARE);
        }
        if (reward.Contains("(Epic)"))
        {
            return isRewardOn(ALERT_FILTER_RARITY_EPIC);
        }

        // HACK!!  for mission alerts

        if (reward.Contains("(Uncommon)"))
        {
            // Uncommon and Common names follow the Rare toggle, as they have no toggle of their
            // own.
            return isRewardOn(ALERT_FILTER_RARITY_RARE);
        }

        // A RE-PERK name that got past the perk check lands here unless an earlier phrase matched.
        if (reward.Contains("(Common)") || reward.Contains("RE-PERK"))
        {
            return isRewardOn(ALERT_FILTER_RARITY_RARE);
        }

        // Unmatched names are shown. A null name throws on the first Contains call.
        return true;
    }
    /// <summary>
    /// Uses the same phrase order as isAlertOnName but without the perk checks. A RE-PERK name is
    /// therefore decided by a reward phrase, a rarity, or the Rare toggle at the last check.
    /// PERK-UP names with no other match are shown.
    /// </summary>
    public bool isRewardOnName(string reward )
    {
        // xp
        if (reward.Contains("Hero XP"))
        {
            return isRewardOn(FILTER_HEROXP);
        }
        if (reward.Contains("Schematic XP"))
        {
            return isRewardOn(FILTER_SCHXP);
        }
        if (reward.Contains("Survivor XP"))
        {
            return isRewardOn(FILTER_SURVXP);
        }
        // ll
        if (reward.Contains("Mini Reward Llama"))
        {
            return isRewardOn(FILTER_MINILLAMA);
        }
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

        // Rarity uses the alert keys, so changing the alert Rare or Epic toggle also changes which
        // mission rewards pass.
        if (reward.Contains("(Rare)"))
        {
            return isRewardOn(ALERT_FILTER_RARITY_RARE);
        }
        if (reward.Contains("(Epic)"))
        {
            return isRewardOn(ALERT_FILTER_RARITY_EPIC);
        }

        // HACK!!  for mission alerts

        if (reward.Contains("(Uncommon)"))
        {
            return isRewardOn(ALERT_FILTER_RARITY_RARE);
        }

        if (reward.Contains("(Common)") || reward.Contains("RE-PERK"))
        {
            return isRewardOn(ALERT_FILTER_RARITY_RARE);
        }

        return true;
    }

    

    public bool isZoneOnName(string zoneName)
    {
        // Names must match exactly, case included. Anything else is logged as an error and then
        // answered with the Stonewood setting.
        switch (zoneName)
        {
            case "Stonewood": return isZoneOn(FILTER_SW);
            case "Plankerton": return isZoneOn(FILTER_PL);
            case "Canny Valley": return isZoneOn(FILTER_CV);
            case "Twine Peaks": return isZoneOn(FILTER_TP);
            default:
                Debug.LogError("Unable to find zone in filter:" + zoneName);
                break;
        }
        return isZoneOn(FILTER_SW);
    }
    /// <summary>
    /// Mission zone and reward handlers; each writes the toggle value under one GROUP_FILTERZONE or
    /// GROUP_FILTERREWARD key.
    /// </summary>
    public void zoneToggledSW(bool value)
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
    public void rewardToggledHeroXP(bool value)
    {
        setRewardEnabled(FILTER_HEROXP, value);
    }
    public void rewardToggledSchXP(bool value)
    {
        setRewardEnabled(FILTER_SCHXP, value);
    }
    public void rewardToggledSurvXP(bool value)
    {
        setRewardEnabled(FILTER_SURVXP, value);
    }
    public void rewardToggledMiniLlama(bool value)
    {
        setRewardEnabled(FILTER_MINILLAMA, value);
    }
    public void rewardToggledDrops(bool value)
    {
        setRewardEnabled(FILTER_DROPS, value);
    }
    public void rewardToggledBottles(bool value)
    {
        setRewardEnabled(FILTER_BOTTLES, value);
    }
    public void rewardToggledEyes(bool value)
    {
        setRewardEnabled(FILTER_EYES, value);
    }
    public void rewardToggledShards(bool value)
    {
        setRewardEnabled(FILTER_SHARDS, value);
    }

    /// <summary>
    /// Icons follow the state before the flip, and the tweener is re-enabled on every click.
    /// </summary>
    public void expandClicked()
    {
        expandIcon.SetActive(expanded);
        collapseIcon.SetActive(!expanded);
        this.expanded = !this.expanded;
        tweener.enabled = true;
    }



    public void setZoneEnabled(string key, bool value)
    {
        // Stores 1 or 0, the values isZoneOn and isRewardOn compare against.
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
    public void setRewardEnabled(string key, bool value)
    {

        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
    public bool isRewardOn(string key)
    {
        // A missing key reads as 1, so with nothing saved every filter starts on; any value other
        // than 1 is off.
        return PlayerPrefs.GetInt(key, 1) == 1;
    }
    public bool isZoneOn(string key)
    {
        return PlayerPrefs.GetInt(key, 1) == 1;
    }


    /// <summary>
    /// Alert handlers write the keys read by isAlertOnName; the Rare and Epic ones also steer
    /// isRewardOnName.
    /// </summary>
    public void alertRewardToggledHeroXP(bool value)
    {
        setRewardEnabled(ALERT_FILTER_HEROXP, value);
    }
    public void alertRewardToggledSchXP(bool value)
    {
        setRewardEnabled(ALERT_FILTER_SCHXP, value);
    }
    public void alertRewardToggledSurvXP(bool value)
    {
        setRewardEnabled(ALERT_FILTER_SURVXP, value);
    }
    public void alertRewardToggledMiniLlama(bool value)
    {
        setRewardEnabled(ALERT_FILTER_MINILLAMA, value);
    }
    public void alertRewardToggledDrops(bool value)
    {
        setRewardEnabled(ALERT_FILTER_DROPS, value);
    }
    public void alertRewardToggledBottles(bool value)
    {
        setRewardEnabled(ALERT_FILTER_BOTTLES, value);
    }
    public void alertRewardToggledEyes(bool value)
    {
        setRewardEnabled(ALERT_FILTER_EYES, value);
    }
    public void alertRewardToggledShards(bool value)
    {
        setRewardEnabled(ALERT_FILTER_SHARDS, value);
    }

    public void alertRewardToggledRare(bool value)
    {
        setRewardEnabled(ALERT_FILTER_RARITY_RARE, value);
    }
    public void alertRewardToggledEpic(bool value)
    {
        setRewardEnabled(ALERT_FILTER_RARITY_EPIC, value);
    }
    
    public void alertRewardToggledPerkUp(bool value)
    {
        setRewardEnabled(ALERT_FILTER_SHOW_PERKUP, value);
    }

    /// <summary>
    /// Stores the RE-PERK visibility checked first in isAlertOnName; isRewardOnName never reads it.
    /// </summary>
    public void alertRewardToggledRePerkc(bool value)
    {
        setRewardEnabled(ALERT_FILTER_SHOW_REPERK, value);
    }
}
