/*
 * Keeps the alert filter toggles and their saved on/off states in PlayerPrefs, and answers whether
 * a zone or reward should be shown. Each toggle handler writes 1 or 0 under its own key. Every
 * read falls back to 1, so a filter that was never saved counts as on. refreshUI copies the saved
 * values into the toggles once. isRewardOnName and isZoneOnName map a displayed reward or zone
 * name onto one of those keys and read it back.
 */
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;
using TMPro;

public class AlertFiltersScript : MonoBehaviour
{

    // alerts

    public Toggle filterSW;
    /// <summary>
    /// Zone toggles: refreshUI sets them from the FILTER_ZONE keys, and the zoneToggled handlers
    /// store their values.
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

    public Toggle filterRare;
    public Toggle filterEpic;

    public Toggle filterRePerk;
    public Toggle filterPerkUp;

    public Tweener tweener;
    public GameObject expandIcon;
    public GameObject collapseIcon;

    /// <summary>
    /// Flipped by every expandClicked call; it starts false, so the first click shows the collapse
    /// icon.
    /// </summary>
    private bool expanded = false;
    /// <summary>
    /// Set at the end of refreshUI, so later calls return early and the toggles are loaded from
    /// PlayerPrefs at most once per instance.
    /// </summary>
    private bool refreshed = false;
    /// <summary>
    /// PlayerPrefs keys, one per toggle. They differ from the GROUP_ keys used by
    /// GroupMissionFiltersScript, so the two screens keep separate settings.
    /// </summary>
    static string FILTER_SW = "FILTER_ZONE_SW";
    static string FILTER_PL = "FILTER_ZONE_PL";
    static string FILTER_CV = "FILTER_ZONE_CV";
    static string FILTER_TP = "FILTER_ZONE_TP";

    static string FILTER_SCHXP = "FILTER_REWARD_SCHXP";
    static string FILTER_HEROXP = "FILTER_REWARD_HEROXP";
    static string FILTER_SURVXP = "FILTER_REWARD_SURVXP";

    static string FILTER_MINILLAMA = "FILTER_REWARD_MINILLAMA";
    static string FILTER_DROPS = "FILTER_REWARD_DROPS";
    static string FILTER_BOTTLES = "FILTER_REWARD_BOTTLES";
    static string FILTER_EYES = "FILTER_REWARD_EYES";
    static string FILTER_SHARDS = "FILTER_REWARD_SHARDS";

    static string FILTER_RARITY_RARE = "FILTER_RARITY_RARE";
    static string FILTER_RARITY_EPIC = "FILTER_RARITY_EPIC";

    static string FILTER_SHOW_REPERK = "FILTER_SHOW_REPERK";
    static string FILTER_SHOW_PERKUP= "FILTER_SHOW_PERKUP";




    /// <summary>
    /// Assigning isOn also raises the Toggle's onValueChanged event when the value changes, so any
    /// handler bound to it runs with the value just read.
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

        filterRare.isOn = isRewardOn(FILTER_RARITY_RARE);
        filterEpic.isOn = isRewardOn(FILTER_RARITY_EPIC);

        filterRePerk.isOn = isRewardOn(FILTER_SHOW_REPERK);
        filterPerkUp.isOn = isRewardOn(FILTER_SHOW_PERKUP);



        refreshed = true;
    }

    public bool isRewardOnName(string reward )
    {
        // The perk checks can only return true. With the perk filter off, a name carrying RE-PERK
        // or PERK-UP falls through to the checks below instead of being hidden outright.
        if(reward.Contains("RE-PERK")  && isRewardOn(FILTER_SHOW_REPERK))
        {
            return true;
        }
        if (reward.Contains("PERK-UP") && isRewardOn(FILTER_SHOW_PERKUP))
        {
            return true;
        }

        // xp
        if (reward.Contains("Hero XP"))
        {
            // Each branch returns on its first match, so order sets priority: for "Hero XP (Epic)"
            // the Hero XP toggle decides and the Epic toggle is never read.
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

        // Rarity is only consulted when no named reward above matched.
        if (reward.Contains("(Rare)"))
        {
            return isRewardOn(FILTER_RARITY_RARE);
        }
        if (reward.Contains("(Epic)"))
        {
            return isRewardOn(FILTER_RARITY_EPIC);
        }

        // HACK!!  for mission alerts

        if (reward.Contains("(Uncommon)"))
        {
            // Uncommon names follow the Rare toggle, since there is no Uncommon toggle.
            return isRewardOn(FILTER_RARITY_RARE);
        }

        // Common names, and RE-PERK names not let through above, also follow the Rare toggle. For
        // example, "RE-PERK (Common)" with the perk filter off is shown only when Rare is on.
        if (reward.Contains("(Common)") || reward.Contains("RE-PERK"))
        {
            return isRewardOn(FILTER_RARITY_RARE);
        }

       
            
        

        // Names matching none of the phrases are always shown. A null name throws at the first
        // Contains call.
        return true;
    }
    



    public bool isZoneOnName(string zoneName)
    {
        // Matching is exact and case-sensitive. Any other name, including an empty one, falls
        // through to the Stonewood setting.
        switch (zoneName)
        {
            case "Stonewood": return isZoneOn(FILTER_SW);
            case "Plankerton": return isZoneOn(FILTER_PL);
            case "Canny Valley": return isZoneOn(FILTER_CV);
            case "Twine Peaks": return isZoneOn(FILTER_TP);
            default:
                break;
        }
        return isZoneOn(FILTER_SW);
    }
    /// <summary>
    /// Zone toggle handlers; each stores the toggle value under its zone key.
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
    /// <summary>
    /// Reward toggle handlers, each bound to one key; the rarity and perk handlers below work the
    /// same way.
    /// </summary>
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

    public void rewardToggledRare(bool value)
    {
        setRewardEnabled(FILTER_RARITY_RARE, value);
    }
    public void rewardToggledEpic(bool value)
    {
        setRewardEnabled(FILTER_RARITY_EPIC, value);
    }

    public void rewardToggledPerkUp(bool value)
    {
        setRewardEnabled(FILTER_SHOW_PERKUP, value);
    }

    /// <summary>
    /// Stores the RE-PERK visibility that the first check in isRewardOnName reads.
    /// </summary>
    public void rewardToggledRePerkc(bool value)
    {
        setRewardEnabled(FILTER_SHOW_REPERK, value);
    }


    /// <summary>
    /// Icons are set from the state before the flip. From collapsed, the expand icon hides, the
    /// collapse icon shows, and expanded becomes true. The tweener is re-enabled on every click, in
    /// either direction.
    /// </summary>
    public void expandClicked()
    {
        expandIcon.SetActive(expanded);
        collapseIcon.SetActive(!expanded);
        this.expanded = !this.expanded;
        tweener.enabled = true;
    }



    /// <summary>
    /// Stores 1 for on and 0 for off, the only values the readers below compare against.
    /// </summary>
    public void setZoneEnabled(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
    public void setRewardEnabled(string key, bool value)
    {

        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
    public bool isRewardOn(string key)
    {
        // The default of 1 makes a key that was never written read as on; any stored value other
        // than 1 reads as off.
        return PlayerPrefs.GetInt(key, 1) == 1;
    }
    public bool isZoneOn(string key)
    {
        return PlayerPrefs.GetInt(key, 1) == 1;
    }
}
