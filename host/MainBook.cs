// Main scene: the collection book screens and the PvE online screens (alerts, profile, research).
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>A card with one row per slot, each row holding a name and the owned and booked toggles.</summary>
    static (TextMeshProUGUI[] names, Toggle[] owned, Toggle[] booked) MarkRows(Transform card, int n, bool rarities = false)
    {
        // Rows are named Row0, Row1 and so on under the card; the three returned arrays are
        // parallel, so index i of names, owned and booked all belong to row i.
        var rows = Enumerable.Range(0, n).Select(i => Go("Row" + i, card).transform).ToArray();
        // With rarities set, row i's label is the rarity name for rarity int i, so a six-row card
        // reads rarities 0 to 5 from the top; otherwise the labels start empty.
        return (rows.Select((r, i) => Label("Name", r, rarities ? ColorResolveScript.getRarityForRarityInt(i) : "")).ToArray(), rows.Select(r => Add<Toggle>("Owned", r)).ToArray(), rows.Select(r => Add<Toggle>("Booked", r)).ToArray());
    }

    static void CollectionBook(Transform c)
    {
        var heroRarity = Prefab<MyHeroRarityScript>("HeroMarks").gameObject;
        var space = Template("Space");
        // No Wire call here: the screen stays in the pending list, and Wire fills only fields that
        // are still unset, so the two prefabs assigned next survive the later wiring.
        var myHeroes = Screen<MyHeroesListScript>("MyHeroes", c);
        myHeroes.prefab = heroRarity;
        myHeroes.vertSpacePrefab = space;

        var myTraps = Screen<MyTrapsListScript>("MyTraps", c);
        // Wired now because typeDD must exist before it is nested, given options and hooked up;
        // GameObject fields whose names contain "prefab" stay unset until assigned.
        Wire(myTraps);
        myTraps.prefab = Prefab<MyTrapScript>("TrapMarks").gameObject;
        myTraps.vertSpacePrefab = space;
        Nest(myTraps.typeDD, "TypeBar");
        Options(myTraps.typeDD, "All", "Wall", "Ceiling", "Floor");
        Handlers(myTraps, "typeDD", "typeChanged");

        // The extra action runs after Wire inside the template, so both toggles already exist when
        // their handlers are attached; this one prefab is reused by the weapon group,
        // MissingWeapons and Events.
        var book = Prefab<WeaponBookScript>("WeaponMarks", w => Handlers(w, "ownedToggle", "ownedChanged", "bookedToggle", "bookChanged")).gameObject;
        var group = Prefab<WeaponGroupScript>("WeaponGroup", g => g.weaponBookPrefab = book).gameObject;
        var myWeapons = Screen<MyWeaponsListScript>("MyWeapons", c);
        Wire(myWeapons);
        myWeapons.prefabWepType = group;
        Handlers(myWeapons, "myWepCategories", "myWepCategoryChanged");
        Screen<MyWeaponsMiniListScript>("MissingWeapons", c).weaponBookPrefab = book;

        var leads = Screen<MyMythicLeadsListScript>("MyLeads", c);
        // Mythic lead cards get four rows with their labels kept; lead and defender cards get six
        // rows labelled by rarity, whose labels are still created as children but discarded with
        // the underscore.
        leads.prefab = Prefab<MyMythicSurvivorScript>("MythicLeadCard", m => (m.leadNames, m.ownedToggles, m.bookedToggles) = MarkRows(m.transform, 4)).gameObject;
        leads.prefabLeads = Prefab<MyLeadSurvivorsScript>("LeadCard", m => (_, m.ownedToggles, m.bookedToggles) = MarkRows(m.transform, 6, true)).gameObject;
        leads.prefabSurvivors = Prefab<MySurvivorsScript>("SurvivorCard").gameObject;
        leads.prefabDefenders = Prefab<MyDefenderScript>("DefenderCard", m => (_, m.ownedToggles, m.bookedToggles) = MarkRows(m.transform, 6, true)).gameObject;

        var events = Screen<CBEventListScript>("Events", c);
        Wire(events);
        events.heroPrefab = heroRarity;
        events.vertSpacePrefab = space;
        events.weaponBookPrefab = book;
        events.weaponGroupPrefab = group;
        Handlers(events, "eventsDD", "eventChanged");

        // A plain script, not a screen; its support info tweener is set before Wire so Wire leaves
        // it alone, and the SupportInfo panel sits beside the summary under c, hidden.
        var summary = Script<CBSummaryScript>("Summary", c);
        summary.supportInfoTweener = Panel(Go("SupportInfo", c));
        Wire(summary);
        // One Image array per rarity 0 to 5, starting empty; RarityStats appends each row's box
        // for a rarity to that rarity's array.
        var boxes = Enumerable.Range(0, 6).Select(_ => new Image[0]).ToArray();
        // Every public field whose name ends in "Row" gets a new child carrying a component of the
        // field's type, whose "stats" field takes its six count texts; with two such rows, each of
        // the six arrays ends up holding two boxes.
        foreach (var f in summary.GetType().GetFields().Where(f => f.Name.EndsWith("Row")))
        {
            var row = (Component)Go(f.Name, summary.transform).AddComponent(f.FieldType);
            f.FieldType.GetField("stats").SetValue(row, RarityStats(row.transform, boxes));
            f.SetValue(summary, row);
        }
        (summary.commonBoxes, summary.uncommonBoxes, summary.rareBoxes, summary.epicBoxes, summary.legendaryBoxes, summary.mythicBoxes) = (boxes[0], boxes[1], boxes[2], boxes[3], boxes[4], boxes[5]);
        // The event row prefab gets its count texts without the boxes array, so its boxes stay out
        // of the summary's per-rarity lists.
        summary.eventRowPrefab = Prefab<CBSumEventRowScript>("EventRow", r => r.stats = RarityStats(r.transform)).gameObject;
        Nest(summary.eventRowContent, "Scroll", "Events").AddComponent<VerticalLayoutGroup>();

        Screen<CBRewardsScript>("CollectionRewards", c).cbRewardPrefab = Prefab<CBRewardPrefabScript>("RewardRow").gameObject;
        Screen<DailyRewardsScript>("DailyRewards", c).cbRewardPrefab = Prefab<DailyRewardPrefabScript>("DailyRow").gameObject;
    }

    static void PvEOnline(Transform c)
    {
        var alerts = Screen<SSOController>("Alerts", c);
        Wire(alerts);
        alerts.MissionAlertLocationPrefab = Template("Location", "Text");
        alerts.MissionAlertDescPrefab = Prefab<MissionAlertDescPrefabScript>("AlertRow", r => Size(r, 1010, 60)).gameObject;
        alerts.MissionMegaAlertDescPrefab = Prefab<MissionMegaAlertDescPrefabScript>("MegaAlertRow", r => Size(r, 1010, 120)).gameObject;
        var scroll = alerts.baseScrollContent;
        scroll.AddComponent<VerticalLayoutGroup>();
        // The panel moves under the scroll content before the content moves under the panel,
        // giving scroll, then panel, then content.
        alerts.missionAlertsPanel.SetParent(scroll.transform, false);
        alerts.content.transform.SetParent(alerts.missionAlertsPanel, false);
        // Each list gets a vertical layout and is wrapped in a new card under the scroll content,
        // named after it, e.g. a list named stormContent lands in stormContentCard.
        foreach (var list in new[] { alerts.stormContent, alerts.groupContent })
        {
            list.AddComponent<VerticalLayoutGroup>();
            list.transform.SetParent(Go(list.name + "Card", scroll.transform).transform, false);
        }
        alerts.dialogTweener = Panel(Go("NewAlertsPopup", c));

        var filters = new[] { "filterSW", "zoneToggledSW", "filterPlank", "zoneToggledPL", "filterCV", "zoneToggledCV", "filterTP", "zoneToggledTP" };
        var rewards = new[] { "filterDrops", "rewardToggledDrops", "filterBottles", "rewardToggledBottles", "filterEyes", "rewardToggledEyes", "filterShards", "rewardToggledShards" };
        var xp = new[] { "filterSchXP", "rewardToggledSchXP", "filterHeroXP", "rewardToggledHeroXP", "filterSurvXP", "rewardToggledSurvXP", "filterMiniLlama", "rewardToggledMiniLlama" };
        var alertFilter = Script<AlertFiltersScript>("AlertFilters", alerts.transform);
        Wire(alertFilter);
        // Toggles are switched on before Handlers runs, so no listener is attached yet when they
        // change.
        AllOn(alertFilter);
        Handlers(alertFilter, filters.Concat(rewards).Concat(xp).Concat(new[] { "filterRare", "rewardToggledRare", "filterEpic", "rewardToggledEpic", "filterRePerk", "rewardToggledRePerkc", "filterPerkUp", "rewardToggledPerkUp" }).ToArray());
        var stormFilter = Script<StormAlertFiltersScript>("StormFilters", alerts.transform);
        Wire(stormFilter);
        AllOn(stormFilter);
        Handlers(stormFilter, filters.Concat(rewards).Concat(new[] { "filterAmp", "filterToggledAmp", "filterFrost", "filterToggledFrost", "filterFire", "filterToggledFire" }).ToArray());
        var groupFilter = Script<GroupMissionFiltersScript>("GroupFilters", alerts.transform);
        Wire(groupFilter);
        AllOn(groupFilter);
        // Even entries are field names and get "alert" in front; odd entries are handler names
        // whose first letter is replaced by "alertR": filterDrops becomes alertfilterDrops and
        // rewardToggledDrops becomes alertRewardToggledDrops.
        var alertPairs = rewards.Concat(xp).Concat(new[] { "filterRare", "rewardToggledRare", "filterEpic", "rewardToggledEpic", "filterRePerk", "rewardToggledRePerkc", "filterPerkUp", "rewardToggledPerkUp" })
            .Select((s, i) => i % 2 == 0 ? "alert" + s : "alertR" + s.Substring(1)).ToArray();
        Handlers(groupFilter, filters.Concat(rewards).Concat(xp).Concat(alertPairs).ToArray());
        var cooldowns = Script<AlertCDInfoScript>("Cooldowns", alerts.transform);
        cooldowns.statics = Enumerable.Range(0, 3).Select(i => Go("Static" + i, cooldowns.transform)).ToArray();

        var profile = Script<SSOPvESearchScript>("PvEProfile", c);
        // The input and its text are set before Wire so Wire does not make a second input;
        // nameInput is the label the input builds two levels down.
        profile.tmpIF = Input("tmpIF", profile.transform);
        profile.nameInput = (TextMeshProUGUI)profile.tmpIF.textComponent;
        Wire(profile);
        // Nest returns the panel, so its parent is the new Body object, which is what gets the
        // vertical layout.
        Nest(profile.profilePanel, "Body").transform.parent.gameObject.AddComponent<VerticalLayoutGroup>();
        profile.rowContent.transform.SetParent(profile.profilePanel.transform, false);
        // Not shared, so this row does not become the lookup answer for its type; the row lives in
        // the scene under rowContent and itself serves as the row prefab.
        var row = Script<StWStatsRowPrefab>("Row", profile.rowContent.transform, false);
        Wire(row);
        profile.rowPrefab = row.gameObject;
        Handlers(profile, "favDD", "favoriteChanged");

        var research = Screen<ResearchAlarmScript>("ResearchAlarm", c);
        Wire(research);
        research.generationBoxes = Boxes(research.transform, "Generation", 3, "Frame");
        research.limitBoxes = Boxes(research.transform, "Limit", 4, "Frame");
        Handlers(research, "offsetInput", "offsetChanged");
        Script<NotificationControlScript>("LocalNotifications", c);
    }
}
