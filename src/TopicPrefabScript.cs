/*
 * Drives one row in a list of subscribable notification topics. It shows a readable title and an
 * icon for the topic name it is given, mirrors a saved on/off flag in a toggle, and reports toggle
 * changes to a NotificationPanelScript. init must run first, because it stores the topic name and
 * panel that subscribeToggled passes along and attaches the listener that calls it. Titles and
 * icons come from two parallel switches over the same topic names. A name that either switch
 * doesn't list falls back to the raw name and to no sprite.
 */
using Firebase.Messaging;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TopicPrefabScript : MonoBehaviour
{

    public TextMeshProUGUI title;
    public Image icon;
    public Toggle subscribeToggle;

    /// <summary>
    /// Topic key used both for the saved flag and for the subscribe call.
    /// </summary>
    private string topicName;
    private NotificationPanelScript notifScript;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Order matters: isOn is restored from PlayerPrefs before the listener is added, so restoring
    /// the saved state does not trigger a subscribe call through this listener.
    /// </summary>
    public void init(string topicName, NotificationPanelScript notifScript)
    {
        this.topicName = topicName;
        this.notifScript = notifScript;

        title.SetText(getTitleForTopic(topicName));
        icon.sprite = ResolveIcon(topicName);
        // The flag is an int stored under "SUB_" plus the topic name; only 1 counts as on and any
        // other value as off.
        subscribeToggle.isOn = (PlayerPrefs.GetInt("SUB_" + topicName, 0) == 1);
        // The lambda ignores the bool passed by onValueChanged; subscribeToggled reads isOn
        // itself.
        subscribeToggle.onValueChanged.AddListener(a => subscribeToggled());
    }

    // SET TOPIC TITLE FOR KNOWN TOPICS
    string getTitleForTopic(string topicName)
    {
        // Matching is exact and case-sensitive, so a topic that differs only in letter case falls
        // through to the default and shows its raw name.
        switch (topicName)
        {
            //LLAMAS ===========================================
            case "LlamaFreebie":
                // Each llama topic has its own title here, though ResolveIcon shares sprites among
                // several of them.
                return "Freebie";
            case "LlamaSuperRanged":
                return "Super Ranged";
            case "LlamaSuperHero":
                return "Super Hero";
            case "LlamaSuperPeople":
                return "Super People";
            case "LlamaSuperMelee":
                return "Super Melee";
            case "LlamaLegTruck":
                // The truck and stash topics keep distinct titles, but both use the treasure
                // sprite in ResolveIcon.
                return "Legendary Troll Loot Truck";
            case "LlamaLegStash":
                return "Legendary Troll Stash";
            case "LlamaUpgBundle":
                return "Upgrade Llama Bundles";
            case "LlamaSmorgas":
                return "Smorgasbord";
            //END LLAMAS =======================================

            //VBucks ===========================================
            case "VBucksStonewood":
                // The four VBucks topics differ only in the text after the dash; their icon is one
                // shared sprite.
                return "vBucks - Stonewood";
            case "VBucksPlankerton":
                return "vBucks - Plankerton";
            case "VBucksCanny":
                return "vBucks - Canny Valley";
            case "VBucksTwine":
                return "vBucks - Twine Peaks";
            //END VBucks =======================================

            //KEYS =============================================
            case "TransformKeyLegendary":
                // Both transform-key topics map to the same Transform sprite, so only the title
                // tells them apart.
                return "Legendary Transform Key";
            case "TransformKeyEpic":
                return "Epic Transform Key";
            //END KEYS =========================================


            //SURVIVORS/HEROES =================================
            case "SurvivorEpic":
                // Survivor, hero and schematic topics differ by rarity in the title only; each
                // family shares one sprite.
                return "Epic Survivor";
            case "SurvivorLegendary":
                return "Legendary Survivor";
            case "HeroUncommon":
                return "Uncommon Hero";
            case "HeroRare":
                return "Rare Hero";
            case "HeroEpic":
                return "Epic Hero";
            case "HeroLegendary":
                return "Legendary Hero";
            case "SchematicUncommon":
                return "Uncommon Schematic";
            case "SchematicRare":
                return "Rare Schematic";
            case "SchematicEpic":
                return "Epic Schematic";
            case "SchematicLegendary":
                return "Legendary Schematic";
            //END SURVIVORS/HEROES =============================


            //MINI LLAMAS/STORM SHARDS =========================
            case "MiniLlama":
                // Single-item storm topics; the counted variants below reuse these four titles
                // with a quantity added.
                return "Mini Llama";
            case "StormShard":
                return "Storm Shard";
            case "EyeOfTheStorm":
                return "Eye of the Storm";
            case "LightningBottle":
                return "Lightning in a Bottle";
            case "PureRain":
                return "Pure Drop of Rain";
            case "StormShard5":
                // Counted variants append "(xN)" and, for two rain topics, a suffix after a dash;
                // each loads the same sprite as the single-item topic of its kind.
                return "Storm Shard (x5)";
            case "StormRain36Canny":
                return "Pure Drop of Rain (x36) - Canny";
            case "StormRain36Twine":
                return "Pure Drop of Rain (x36) - Twine";
            case "StormRain18":
                return "Pure Drop of Rain (x18)";
            case "StormRain10":
                return "Pure Drop of Rain (x10)";
            case "StormBottle18":
                return "Lightning in a Bottle (x18)";
            case "StormBottle10":
                return "Lightning in a Bottle (x10)";
            case "StormEye10":
                return "Eye of the Storm (x10)";
            case "StormEye5":
                return "Eye of the Storm (x5)";
            //END MINI LLAMAS/STORM SHARDS =====================


            //PERK UPS =========================================
            case "PerkUpUncommon":
                // These titles are not unique: the PerkUp, StormPerkUp and GroupPerkUp topics of
                // one rarity give the same text and the same sprite, so two rows can look
                // identical.
                return "PERK-UP! (Uncommon)";
            case "PerkUpRare":
                return "PERK-UP! (Rare)";
            case "PerkUpEpic":
                return "PERK-UP! (Epic)";
            case "PerkUpLegendary":
                return "PERK-UP! (Legendary)";
            case "StormPerkUpUncommon":
                return "PERK-UP! (Uncommon)";
            case "StormPerkUpRare":
                return "PERK-UP! (Rare)";
            case "StormPerkUpEpic":
                return "PERK-UP! (Epic)";
            case "StormPerkUpLegendary":
                return "PERK-UP! (Legendary)";
            case "GroupPerkUpUncommon":
                return "PERK-UP! (Uncommon)";
            case "GroupPerkUpRare":
                return "PERK-UP! (Rare)";
            case "GroupPerkUpEpic":
                return "PERK-UP! (Epic)";
            case "GroupPerkUpLegendary":
                return "PERK-UP! (Legendary)";
            //END PERK UPS =====================================


            //XP UPS ===========================================
            case "GroupHeroXPTwine":
                // Each XP title carries a fixed "(x4)" and a suffix after the dash; the Hero, Sch
                // or Surv part of the name decides the sprite.
                return "Hero XP (x4) - Twine";
            case "GroupHeroXPCanny":
                return "Hero XP (x4) - Canny";
            case "GroupSchXPTwine":
                return "Schematic XP (x4) - Twine";
            case "GroupSchXPCanny":
                return "Schematic XP (x4) - Canny";
            case "GroupSurvXPTwine":
                return "Survivor XP (x4) - Twine";
            case "GroupSurvXPCanny":
                return "Survivor XP (x4) - Canny";
            //END XP UPS =======================================

            case "DebugTopic":
                // Listed like any other topic, so it gets a readable title and the support sprite.
                return "Debug/Test Topic";


            default:
                // Unknown topic names are shown as they are, so a topic not listed here still gets
                // a title.
                return topicName;
        }
    }

    /// <summary>
    /// Loads the sprite for a topic from a Resources path under Images/Shared. Resources.Load
    /// returns null when nothing exists at the path, so a missing asset leaves the row without an
    /// icon instead of failing.
    /// </summary>
    Sprite ResolveIcon(string topicName)
    {

        // When the global hideIcons flag is set, every topic gets the same replacement icon and
        // the switch below is skipped.
        if (IconRemovalScript.hideIcons) return IconRemovalScript.GetRemovedIcon();

        // These cases must be kept in step with getTitleForTopic; a topic added only to the title
        // switch gets no sprite.
        switch (topicName)
        {
            //LLAMAS ===========================================
            case "LlamaFreebie":
                // The freebie, upgrade-bundle and smorgasbord topics all load LlamaIcon.
                return Resources.Load<Sprite>("Images/Shared/LlamaIcon");
            case "LlamaSuperRanged":
                return Resources.Load<Sprite>("Images/Shared/ranged");
            case "LlamaSuperHero":
                return Resources.Load<Sprite>("Images/Shared/Heroes");
            case "LlamaSuperPeople":
                return Resources.Load<Sprite>("Images/Shared/Survivor");
            case "LlamaSuperMelee":
                return Resources.Load<Sprite>("Images/Shared/melee");
            case "LlamaLegTruck":
                return Resources.Load<Sprite>("Images/Shared/treasure");
            case "LlamaLegStash":
                return Resources.Load<Sprite>("Images/Shared/treasure");
            case "LlamaUpgBundle":
                return Resources.Load<Sprite>("Images/Shared/LlamaIcon");
            case "LlamaSmorgas":
                return Resources.Load<Sprite>("Images/Shared/LlamaIcon");
            //END LLAMAS =======================================

            //VBucks ===========================================
            case "VBucksStonewood":
                // All four VBucks topics load one sprite.
                return Resources.Load<Sprite>("Images/Shared/VBucks");
            case "VBucksPlankerton":
                return Resources.Load<Sprite>("Images/Shared/VBucks");
            case "VBucksCanny":
                return Resources.Load<Sprite>("Images/Shared/VBucks");
            case "VBucksTwine":
                return Resources.Load<Sprite>("Images/Shared/VBucks");
            //END VBucks =======================================

            //KEYS =============================================
            case "TransformKeyLegendary":
                return Resources.Load<Sprite>("Images/Shared/Transform");
            case "TransformKeyEpic":
                return Resources.Load<Sprite>("Images/Shared/Transform");
            //END KEYS =========================================


            //SURVIVORS/HEROES =================================
            case "SurvivorEpic":
                return Resources.Load<Sprite>("Images/Shared/Survivor");
            case "SurvivorLegendary":
                return Resources.Load<Sprite>("Images/Shared/Survivor");
            case "HeroUncommon":
                return Resources.Load<Sprite>("Images/Shared/Heroes");
            case "HeroRare":
                return Resources.Load<Sprite>("Images/Shared/Heroes");
            case "HeroEpic":
                return Resources.Load<Sprite>("Images/Shared/Heroes");
            case "HeroLegendary":
                return Resources.Load<Sprite>("Images/Shared/Heroes");
            case "SchematicUncommon":
                return Resources.Load<Sprite>("Images/Shared/Schematic");
            case "SchematicRare":
                return Resources.Load<Sprite>("Images/Shared/Schematic");
            case "SchematicEpic":
                return Resources.Load<Sprite>("Images/Shared/Schematic");
            case "SchematicLegendary":
                return Resources.Load<Sprite>("Images/Shared/Schematic");
            //END SURVIVORS/HEROES =============================


            //MINI LLAMAS/STORM SHARDS =========================
            case "MiniLlama":
                return Resources.Load<Sprite>("Images/Shared/MiniLlama");
            case "StormShard":
                return Resources.Load<Sprite>("Images/Shared/StormShard");
            case "EyeOfTheStorm":
                return Resources.Load<Sprite>("Images/Shared/EyeOfTheStorm");
            case "LightningBottle":
                return Resources.Load<Sprite>("Images/Shared/LightningInABottle");
            case "PureRain":
                return Resources.Load<Sprite>("Images/Shared/PureDropOfRain");
            case "StormShard5":
                // Counted storm topics reuse the sprites of the single-item topics above.
                return Resources.Load<Sprite>("Images/Shared/StormShard");
            case "StormRain36Canny":
                return Resources.Load<Sprite>("Images/Shared/PureDropOfRain");
            case "StormRain36Twine":
                return Resources.Load<Sprite>("Images/Shared/PureDropOfRain");
            case "StormRain18":
                return Resources.Load<Sprite>("Images/Shared/PureDropOfRain");
            case "StormRain10":
                return Resources.Load<Sprite>("Images/Shared/PureDropOfRain");
            case "StormBottle18":
                return Resources.Load<Sprite>("Images/Shared/LightningInABottle");
            case "StormBottle10":
                return Resources.Load<Sprite>("Images/Shared/LightningInABottle");
            case "StormEye10":
                return Resources.Load<Sprite>("Images/Shared/EyeOfTheStorm");
            case "StormEye5":
                return Resources.Load<Sprite>("Images/Shared/EyeOfTheStorm");
            //END MINI LLAMAS/STORM SHARDS =====================


            //PERK UPS =========================================
            case "PerkUpUncommon":
                // Each rarity has its own PerkUp sprite, which the Storm and Group variants of
                // that rarity reuse.
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Uncommon");
            case "PerkUpRare":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Rare");
            case "PerkUpEpic":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Epic");
            case "PerkUpLegendary":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Legendary");
            case "StormPerkUpUncommon":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Uncommon");
            case "StormPerkUpRare":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Rare");
            case "StormPerkUpEpic":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Epic");
            case "StormPerkUpLegendary":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Legendary");
            case "GroupPerkUpUncommon":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Uncommon");
            case "GroupPerkUpRare":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Rare");
            case "GroupPerkUpEpic":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Epic");
            case "GroupPerkUpLegendary":
                return Resources.Load<Sprite>("Images/Shared/PerkUp-Legendary");
            //END PERK UPS =====================================

            //XP UPS ===========================================
            case "GroupHeroXPTwine":
                // The Twine and Canny variants of each XP kind load the same sprite.
                return Resources.Load<Sprite>("Images/Shared/HeroXP");
            case "GroupHeroXPCanny":
                return Resources.Load<Sprite>("Images/Shared/HeroXP");
            case "GroupSchXPTwine":
                return Resources.Load<Sprite>("Images/Shared/SchematicXP");
            case "GroupSchXPCanny":
                return Resources.Load<Sprite>("Images/Shared/SchematicXP");
            case "GroupSurvXPTwine":
                return Resources.Load<Sprite>("Images/Shared/SurvivorXP");
            case "GroupSurvXPCanny":
                return Resources.Load<Sprite>("Images/Shared/SurvivorXP");
            //END XP UPS =======================================

            case "DebugTopic":
                // Loads the support sprite, which no other topic uses.
                return Resources.Load<Sprite>("Images/Shared/SupportIcon");


            default:
                // Unknown topics get no sprite, so init sets icon.sprite to null.
                return null;
        }
    }


    /// <summary>
    /// Called through the listener attached in init; it passes the toggle's current state with the
    /// stored topic name and writes nothing to PlayerPrefs, so the SUB_ flag read in init is not
    /// updated here.
    /// </summary>
    public void subscribeToggled()
    {
        notifScript.subscribe(subscribeToggle.isOn, topicName);
    }

}
