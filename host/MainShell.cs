// Main scene: the shell (menu, dialogs, settings, update check) and the PvE reference screens.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;
using static Build;

public static partial class Scenes
{
    /// <summary>Wires each named toggle, dropdown or input field of c to the handler of the same pair.</summary>
    static void Handlers(Component c, params string[] fieldAndMethod)
    {
        // Entries come in pairs, field then handler, so the array needs an even length; the field
        // must be public, as GetField is called without binding flags.
        for (int i = 0; i < fieldAndMethod.Length; i += 2)
        {
            var v = c.GetType().GetField(fieldAndMethod[i]).GetValue(c);
            // The field may hold the GameObject itself or any component on it.
            var go = v is GameObject g ? g : ((Component)v).gameObject;
            // The input field is looked for on the object, then on its grandparent, which is where
            // Build.Input puts it above its text: Text, then Text Area, then the input.
            var input = go.GetComponent<TMP_InputField>() ?? go.transform.parent?.parent?.GetComponent<TMP_InputField>();
            // A toggle wins over a dropdown, and a dropdown over an input field; an object with
            // none of the three leaves input null and the lookup fails.
            UnityEngine.Events.UnityEventBase e = (UnityEngine.Events.UnityEventBase)go.GetComponent<Toggle>()?.onValueChanged ?? (UnityEngine.Events.UnityEventBase)go.GetComponent<Dropdown>()?.onValueChanged ?? input.onValueChanged;
            // The listener is persistent, calling the handler by name on c itself.
            Listen(e, c, fieldAndMethod[i + 1]);
        }
    }

    /// <summary>The toggles of c start on, as the scene holds settings whose default is on.</summary>
    static void AllOn(Component c)
    {
        // Only public Toggle fields are switched on, by their stored flag; each must already hold
        // a toggle, so Wire has to run first.
        foreach (var f in c.GetType().GetFields().Where(f => f.FieldType == typeof(Toggle))) ((Toggle)f.GetValue(c)).m_IsOn = true;
    }

    static void Shell(Transform c, Canvas canvas)
    {
        var menu = Script<MainMenuScript>("MainMenu", c);
        Wire(menu);
        // Each tag goes on a new child of the menu objects: one image tagged Icons_Remove and two
        // holders tagged Icons_Hide and Icons_Replacement under the PvE menu, and one Icons_Hide
        // holder under the PvP menu.
        Add<Image>("CollectionIcon", menu.pveMenuGO.transform).gameObject.tag = "Icons_Remove";
        Go("HeroIcons", menu.pveMenuGO.transform).tag = "Icons_Hide";
        Go("PlainIcons", menu.pveMenuGO.transform).tag = "Icons_Replacement";
        Go("ShopIcons", menu.pvpMenuGO.transform).tag = "Icons_Hide";
        Script<RateMeScript>("RateMe", c);
        Script<IconRemovalScript>("IconRemoval", c).editorHide = false;
        var settings = Screen<SettingsScript>("Settings", c);
        Wire(settings);
        AllOn(settings);
        Handlers(settings, "orientToggle", "orientationToggled", "missionRefreshToggle", "missionRefershToggled", "newsRefreshToggle", "newsToggled", "fsToggle", "fsToggled");
        Script<SocialScript>("Social", c);
        Screen<SneakyScript>("CodePanel", c);
        var random = Script<RandomLocationScript>("RandomLocation", c);
        Wire(random);
        // The location text moves into its holder, and the TeleType goes on the location's own
        // object.
        random.location.transform.SetParent(random.locHolder.transform, false);
        random.teletype = random.location.gameObject.AddComponent<TeleType>();
        Script<iPhoneXScript>("SafeArea", c);
        Script<ShowFPS>("FPS", c);
        Script<PinchZoom>("Zoom", c).canvas = canvas;
        // These four dialog screens are left unwired here; they stay in the pending list with
        // their fields unset.
        Screen<DialogPanelScript>("Dialog", c);
        Screen<ImportantDialogScript>("ImportantDialog", c);
        Screen<ImportantMessageDialogScript>("Announcement", c);
        Screen<UpdateDialogScript>("UpdateDialog", c);
        var update = Script<UpdateHandler>("Updates", c);
        Wire(update);
        AllOn(update);
        Handlers(update, "betaToggle", "betaSwitched");
        // The promo is the button that opens the store; LoadData shows it.
        var emote = Script<EmoteAppControlScript>("EmoteApp", c);
        Wire(emote);
        emote.promo.SetActive(false);
        // The promo lies on another object than the script whose openStore it calls, so it is
        // listed under that Type.method key.
        Buttons["EmoteAppControlScript.openStore"] = emote.promo;
    }

    static AutoCompleteScript Search(string name, Transform parent, GameObject rowPrefab)
    {
        // Not shared, as several search boxes of one type are built; each is wired at once and its
        // input calls textChanged.
        var ac = Script<AutoCompleteScript>(name, parent, false);
        Wire(ac);
        ac.prefab = rowPrefab;
        Handlers(ac, "input", "textChanged");
        return ac;
    }

    /// <summary>A weapon comparison: stat rows, two rows of ingredient slots and the offense input.</summary>
    static void Comparison(Component stats)
    {
        Wire(stats);
        StatRows(stats, "stat");
        // Four ingredient slots a side, quantity text and icon only, set through the public w1Ings
        // and w2Ings fields.
        foreach (var side in new[] { "w1Ings", "w2Ings" }) stats.GetType().GetField(side).SetValue(stats, Ingredients(stats.transform, side, 4, false));
        Handlers(stats, "offenseInput", "offenseChanged");
    }

    static TitledTextListScript TextList(string name, Transform c, GameObject buttonPrefab, TitledTextViewControl view, params string[] langs)
    {
        // Not shared, because five text lists of this type are built below.
        var list = Screen<TitledTextListScript>(name, c, share: false);
        Wire(list);
        list.ButtonPrefab = buttonPrefab;
        list.viewControl = view;
        list.ListContent.AddComponent<VerticalLayoutGroup>();
        Options(list.langDD, langs);
        Handlers(list, "langDD", "onLangChange");
        return list;
    }

    static void PvEReference(Transform c)
    {
        Screen<HeroListScript>("Heroes", c).heroPanelPrefab = Prefab<HeroInfoPanelScript>("HeroClass").gameObject;
        Screen<AbilitiesListScript>("Perks", c).abilityPrefab = Prefab<AbilityInfoScript>("PerkRow").gameObject;
        // One 1050 by 200 hero row serves as both the normal and the small prefab.
        var heroRow = Prefab<HeroSubClassInfoScript>("HeroRow", h => Size(h, 1050, 200)).gameObject;
        var heroes = Screen<SubClassListScript>("HeroList", c);
        Wire(heroes);
        heroes.content.AddComponent<VerticalLayoutGroup>();
        heroes.prefab = heroes.smallPrefab = heroRow;

        // Support cards get images on both icons, tactical cards only on the tactical one; both
        // prefabs go to the hero detail and the bonus list.
        var support = Prefab<SupportBonusInfoScript>("BonusCard", b => { b.tacIcon.AddComponent<Image>(); b.supIcon.AddComponent<Image>(); }).gameObject;
        var tactical = Prefab<TacticalBonusInfoScript>("TacticalCard", b => b.tacIcon.AddComponent<Image>()).gameObject;
        var detail = Screen<SubClassInfoPanelScript>("HeroDetail", c);
        Wire(detail);
        detail.baseContent.AddComponent<VerticalLayoutGroup>();
        // The bonus and perk panels move under the base content, then each content list under its
        // own panel.
        foreach (var g in new[] { detail.basePanelBonus, detail.basePanelPerks }) g.transform.SetParent(detail.baseContent.transform, false);
        detail.contentBonus.transform.SetParent(detail.basePanelBonus.transform, false);
        detail.contentPerks.transform.SetParent(detail.basePanelPerks.transform, false);
        detail.perkInfoPrefab = Prefab<PerkInfoRowScript>("PerkInfo").gameObject;
        detail.supportBonusPrefab = support;
        detail.tacticalBonusPrefab = tactical;
        Script<CBStatusBarScript>("CollectionBar", detail.transform).cbItemPrefab = Prefab<CBStatusItemScript>("RarityMarks").gameObject;
        var bonuses = Screen<BonusListScript>("Bonuses", c);
        // Bonuses is not wired here; it stays in the pending list, and Wire keeps the two prefabs
        // set now because it fills only unset fields.
        bonuses.prefabBonus = support;
        bonuses.prefabTactical = tactical;

        var traps = Screen<TrapListScript>("Traps", c);
        Wire(traps);
        traps.prefab = Prefab<TrapInfoScript>("TrapCard").gameObject;
        Options(traps.typeDD, "All", "Wall", "Ceiling", "Floor");
        Handlers(traps, "typeDD", "typeChanged");
        var trap = Screen<TrapInfoPanelScript>("TrapDetail", c);
        trap.rarityBoxes = Boxes(trap.transform, "Rarity", 6, "Fill", "Frame");
        // Four ingredient slots with holders: quantity text, icon under a Holder child, and a
        // name.
        trap.ingredients = Ingredients(trap.transform, "Ingredients", 4, true);

        var acRow = Prefab<AutoCompletePrefabScript>("Suggestion").gameObject;
        var ranged = Screen<WeaponListScript>("WeaponCompare", c);
        Wire(ranged);
        var melee = Script<MeleeWeaponListScript>("Melee", ranged.transform);
        Wire(melee);
        // One suggestion prefab serves all four search boxes; the melee ones sit under the ranged
        // screen's melee selector.
        ranged.ranged1ACScript = Search("Search1", ranged.SearchSelector.transform, acRow);
        ranged.ranged2ACScript = Search("Search2", ranged.SearchSelector.transform, acRow);
        melee.melee1ACScript = Search("Search1", ranged.SearchSelectorM.transform, acRow);
        melee.melee2ACScript = Search("Search2", ranged.SearchSelectorM.transform, acRow);
        // Both the ranged and the melee screen must carry all six fields and handlers named here.
        var pairs = new[] { "wepCat1", "wepCat1Changed", "wepCat2", "wepCat2Changed", "wepType1", "wepType1Changed", "wepType2", "wepType2Changed", "wepList1", "wep1Changed", "wepList2", "wep2Changed" };
        Handlers(ranged, pairs);
        Handlers(melee, pairs);
        // Each comparison's six dropdowns lie inside its dropdown selector.
        foreach (var (list, selector) in new (Component, GameObject)[] { (ranged, ranged.DDSelector), (melee, ranged.DDSelectorM) })
            for (int i = 0; i < pairs.Length; i += 2) ((Component)list.GetType().GetField(pairs[i]).GetValue(list)).transform.SetParent(selector.transform, false);
        Comparison(Script<WeaponComparisonScript>("RangedStats", ranged.transform));
        Comparison(Script<MeleeWeaponComparisonScript>("MeleeStats", ranged.transform));

        var calc = Script<UpgradeCalcScript>("UpgradeCalc", c);
        Wire(calc);
        // Six rarity boxes, each with a Background and a Frame image; both level inputs call
        // refreshInfo.
        calc.rarityBoxes = Boxes(calc.transform, "Rarity", 6, "Background", "Frame");
        Handlers(calc, "currentLvlInput", "refreshInfo", "targetLvlInput", "refreshInfo");

        var view = Screen<TitledTextViewControl>("TextView", c);
        var monsterView = Screen<MonsterViewControl>("MonsterView", c);
        Wire(monsterView);
        // The monster text ends up under Body, then TextHolder.
        Nest(monsterView.text, "Body", "TextHolder");
        var button = Prefab<TitledButtonScript>("TextButton", b => Size(b, 1050, 150)).gameObject;
        // The data script must already be registered as shared; a type not in the shared table
        // makes this lookup throw.
        var data = Shared<DataControlScript>();
        // Monsters and Resources get no languages, so their dropdowns start with no options; Info,
        // Tips and PvPTips get five, three and four.
        data.monsterListScript = TextList("Monsters", c, button, monsterView);
        data.infoListScript = TextList("Info", c, button, view, "EN", "FR", "DE", "ES", "PT-BR");
        data.tipsListScript = TextList("Tips", c, button, view, "EN", "FR", "PT-BR");
        data.pvpListScript = TextList("PvPTips", c, button, view, "EN", "FR", "DE", "PT-BR");
        data.resourcesListScript = TextList("Resources", c, Prefab<ImgTitledButtonScript>("ResourceButton").gameObject, view);
    }
}
