// Main scene: the PvP screens (stats, compare, leaderboard, weapons, items), the shop and
// cosmetics, the battle pass and the map, and the services (news, push topics, purchases, ads).
using System.Linq;
using TMPro;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// A button with an Image and an icon whose label shows its own name, so e.g. the Solo button
    /// reads Solo.
    /// </summary>
    static GameObject FilterButton(string name, Transform parent)
    {
        var b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        Label("Text", b.transform, name);
        Add<VectorImage>("Icon", b.transform);
        return b.gameObject;
    }

    static void PvP(Transform c)
    {
        // Both inputs and their texts are set before Wire so Wire leaves them; each name input is
        // the text the input builds two levels down.
        var compare = Script<SSOPvPCompareScript>("Compare", c);
        (compare.tmpIF1, compare.tmpIF2) = (Input("tmpIF1", compare.transform), Input("tmpIF2", compare.transform));
        (compare.nameInput1, compare.nameInput2) = ((TextMeshProUGUI)compare.tmpIF1.textComponent, (TextMeshProUGUI)compare.tmpIF2.textComponent);
        Wire(compare);
        Nest(compare.statsContent, "Scroll");
        // Wire has already made row as a bare child, so it is destroyed and replaced with a
        // three-text row under the base layout.
        compare.pvpCompareStatsPrefab = Prefab<PvPCompareProfilePrefabScript>("CompareCard", p => { Object.DestroyImmediate(p.row); p.row = PairRow("Row", p.baseLayout.transform, 3); }).gameObject;
        Handlers(compare, "favDD1", "favoriteChanged1", "favDD2", "favoriteChanged2");

        var search = Script<SSOPvPSearchScript>("PvPProfile", c);
        search.tmpIF = Input("tmpIF", search.transform);
        search.nameInput = (TextMeshProUGUI)search.tmpIF.textComponent;
        (search.favDD1, search.favDD2) = (compare.favDD1, compare.favDD2);
        // Wire runs after the profile takes over Compare's two favourite dropdowns, so both
        // screens refer to the same objects and only favDD is created new.
        Wire(search);
        Handlers(search, "favDD", "favoriteChanged");
        var filter = Script<PvPProfileFilterScript>("Filter", search.transform);
        Wire(filter);
        filter.squadButtons = new[] { "Solo", "Duo", "Squad" }.Select(n => FilterButton(n, filter.transform)).ToArray();
        filter.platformButtons = new[] { "PC", "XB", "PS" }.Select(n => FilterButton(n, filter.transform)).ToArray();
        var mainStats = Script<PvPProfileStatsPrefabScriptV2>("Stats", search.transform);
        Wire(mainStats);
        Object.DestroyImmediate(mainStats.row);
        mainStats.row = PairRow("Row", mainStats.baseLayout.transform);
        (mainStats.colorStrWin, mainStats.colorStrTop3, mainStats.colorStrTop6) = ("FFD700", "C0C0C0", "CD7F32");

        var board = Screen<SSOLeaderboardScript>("Leaderboard", c);
        Wire(board);
        // Three type options, four platform options and nine metric options; all three dropdowns
        // call the same DDChanged handler.
        Options(board.typeDD, "Solo", "Duos", "Squads");
        Options(board.platformDD, "PC/PS4/XB1", "PC Only", "PS4 Only", "XB1 Only");
        Options(board.metricDD, "Wins", "Win %", "Top 10/5/3", "Top 25/12/6", "Score", "Kills", "K/D Ratio", "Kills/Match", "Matches");
        Handlers(board, "typeDD", "DDChanged", "platformDD", "DDChanged", "metricDD", "DDChanged");
        board.lbRowPrefab = Prefab<LeaderboardEntryScript>("BoardRow").gameObject;
        // The stats dialog is a hidden panel of its own, with the stats script under its Body
        // child and its row rebuilt as for the profile stats.
        var dialog = Go("PlayerStatsDialog", c);
        Panel(dialog);
        board.statsScript = Script<PvPProfileStatsPrefabScript>("Stats", Go("Body", dialog.transform).transform);
        Wire(board.statsScript);
        Object.DestroyImmediate(board.statsScript.row);
        board.statsScript.row = PairRow("Row", board.statsScript.baseLayout.transform);
        (board.statsScript.colorStrWin, board.statsScript.colorStrTop3, board.statsScript.colorStrTop6) = ("FFD700", "C0C0C0", "CD7F32");

        var cell = Prefab<PvPImgWepPrefabScript>("PickerCell").gameObject;
        var cellRow = Template("PickerRow");
        var weapons = Screen<PvPWeaponListScript>("PvPWeapons", c);
        Wire(weapons);
        // Every public GameObject field starting with "stat" loses the bare child Wire gave it and
        // gets a five-label stat row named after the field.
        StatRows(weapons, "stat");
        Handlers(weapons, "wepCat1", "wepCat1Changed", "wepCat2", "wepCat2Changed", "wepList1", "wep1Changed", "wepList2", "wep2Changed");
        var weaponPicker = Screen<PvPPickWeaponDialogScript>("WeaponPicker", c);
        (weaponPicker.pvpImgPrefab, weaponPicker.pvpImgRowPrefab) = (cell, cellRow);
        var items = Screen<PvPItemListScript>("PvPItems", c);
        Wire(items);
        // The previous and next images and their backgrounds move into new Previous and Next
        // holders under the screen, one holder per side.
        foreach (var (holder, images) in new[] { ("Previous", new[] { items.itemImagePrev, items.itemImageBGPrev }), ("Next", new[] { items.itemImageNext, items.itemImageBGNext }) })
        {
            var h = Go(holder, items.transform).transform;
            foreach (var i in images) i.transform.SetParent(h, false);
        }
        Nest(items.textPanelRect, "TextPanel");
        var itemPicker = Screen<PvPPickItemDialogScript>("ItemPicker", c);
        (itemPicker.pvpImgPrefab, itemPicker.pvpImgRowPrefab) = (cell, cellRow);
    }

    static void ShopAndCosmetics(Transform c)
    {
        // One 330 by 400 sale tile serves the sale groups, the cosmetics screen and both list
        // managers.
        var tile = Prefab<PvPSalePrefabScript>("SaleTile", t => Size(t, 330, 400)).gameObject;
        var shop = Script<SSOPvPSalesScript>("Shop", c);
        Wire(shop);
        // The shop's own object becomes its dialog panel, starting hidden; the shop is created as
        // a plain script, so it has no panel until this line.
        shop.dialogTweener = Panel(shop.gameObject);
        shop.content.AddComponent<VerticalLayoutGroup>();
        // Each sale group template gets a vertical layout on its content and the sale tile as its
        // row.
        shop.saleGroupPrefab = Prefab<SalesGroupPrefabScript>("SaleGroup", g => { g.content.AddComponent<VerticalLayoutGroup>(); g.prefab = tile; }).gameObject;
        var quick = Screen<QuickImageDialogScript>("QuickImage", c);
        Wire(quick);
        quick.shareDD.transform.SetParent(quick.shareButton.transform, false);
        Script<ImageCache>("ImageCache", c);
        var full = Screen<FullImageScript>("FullImage", c);
        Wire(full);
        // The info text goes under a new Status holder and the image under a new Frame holder,
        // each a child of the object's old parent.
        Nest(full.infoText, "Status");
        Nest(full.image, "Frame");

        var cosmetics = Screen<CosmeticsListScript>("Cosmetics", c);
        Wire(cosmetics);
        AllOn(cosmetics);
        // Five rarity boxes, Rarity0 to Rarity4, each with a Fill and a Frame image.
        cosmetics.rarityBoxes = Boxes(cosmetics.rarityPanel.transform, "Rarity", 5, "Fill", "Frame");
        cosmetics.prefab = tile;
        // The dynamic list is used only when the variable holds exactly "true"; unset or any other
        // text gives false.
        cosmetics.useDynamicList = System.Environment.GetEnvironmentVariable("SCENE_DYNAMIC_LIST") == "true";
        // Both list managers share the tile but fill different contents: the plain one
        // cosmetics.content, the pooled one contentDynamic.
        var list = Script<ListManager>("List", cosmetics.transform);
        (list.content, list.prefab) = (cosmetics.content, tile);
        var pooled = Script<ListManagerDynamic>("PooledList", cosmetics.transform);
        (pooled.content, pooled.prefab) = (cosmetics.contentDynamic, tile);
        Handlers(cosmetics, "toggle", "cacheToggled", "toggleAuto", "autoLoadToggled");
    }

    static void BattlePassAndMap(Transform c)
    {
        var bp = Screen<PvPBPChallengeScript>("BattlePass", c);
        Wire(bp);
        bp.content.AddComponent<VerticalLayoutGroup>();
        bp.bpInfoPrefab = Prefab<BPInfoPrefabScript>("Section", s => Size(s, 1010, 200)).gameObject;
        var checklist = Screen<BPCheckListPanel>("Checklist", c);
        Wire(checklist);
        checklist.content.AddComponent<VerticalLayoutGroup>();
        // Challenge rows are 150 high with their done toggle hooked up inside the template;
        // dividers are 80 and battle pass sections 200, all at width 1010.
        checklist.bpCheckPrefab = Prefab<BPChallengeCheckPrefabScript>("Challenge", p => { Size(p, 1010, 150); Handlers(p, "doneToggle", "checkToggled"); }).gameObject;
        checklist.dividerPrefab = Prefab<BPWeekDividerScript>("Divider", d => Size(d, 1010, 80)).gameObject;
        Script<BPSummaryScript>("Summary", bp.transform);

        var map = Script<MapChestScript>("Map", c);
        Wire(map);
        map.chestPrefab = Prefab<MapChestPrefabScript>("Marker").gameObject;
        var filter = Script<MapFilterScript>("Filter", map.transform);
        Wire(filter);
        AllOn(filter);
        Handlers(filter, "chestToggle", "filterChanged", "vendingToggle", "filterChanged", "cartToggle", "filterChanged", "ammoToggle", "filterChanged", "gridToggle", "filterChanged");
        var grid = Script<MapGridScript>("GridLabels", map.transform);
        grid.mapDividerPrefab = Template("Divider");
        grid.mapCoordLabel = Template("Label", "Text");
        // The grid labels write into the map's own POI content, and their coordinate and divider
        // holders are new children of the map's coords and grid objects.
        grid.MapPOIs = map.content;
        grid.CoordsTop = Go("CoordsTop", map.coords.transform);
        grid.CoordsSide = Go("CoordsSide", map.coords.transform);
        grid.Dividers = Go("Dividers", map.grid.transform);
        var guides = Script<MapGuidesScript>("Guides", map.transform);
        // Built as a template, so the guide button with its Text label lives outside the scene.
        guides.buttonPrefab = Runtime.Template(() => { var b = Go("GuideButton"); b.AddComponent<Button>(); Label("Text", b.transform); return b; });
        Panel(Script<ImageDialogScript>("ChestScreenshot", c).gameObject);
    }

    static void Services(Transform c)
    {
        var news = Screen<NewsControllerScript>("News", c);
        (news.newIcon, news.newIcon2) = (Label("NewsBadge", c, "NEW").gameObject, Label("NewsBadge2", c, "NEW").gameObject);
        // The badges are labels under c rather than the news screen, set before Wire so it keeps
        // them, and both start hidden.
        news.newIcon.SetActive(false);
        news.newIcon2.SetActive(false);
        Wire(news);
        foreach (var g in new[] { news.ytContent, news.forumContent, news.insiderContent, news.announceContent }) g.AddComponent<VerticalLayoutGroup>();
        news.newsArticlePrefab = Prefab<NewsPrefabScript>("Article", a => Size(a, 1010, 250)).gameObject;

        var push = Script<NotificationPanelScript>("PushTopics", c);
        Wire(push);
        push.authOK.SetActive(false);
        push.tokenOK.SetActive(false);
        push.topicPrefab = Prefab<TopicPrefabScript>("Topic").gameObject;
        push.baseContent.AddComponent<VerticalLayoutGroup>();
        // Each topic list and its lock move into a new section under the base content, list first;
        // the lock comes after the list under the same parent, so as an overlay it catches the
        // list's taps while shown.
        foreach (var (topics, locked) in new[] { (push.llamaTopics, push.lockLlamas), (push.missionLowTopics, push.lockLowMissions), (push.missionHighTopics, push.lockHighMissions), (push.missionStormTopics, push.lockStormMissions), (push.missionGroupTopics, push.lockGroupMissions) })
        {
            var section = Go(topics.name + "Section", push.baseContent.transform).transform;
            topics.transform.SetParent(section, false);
            locked.transform.SetParent(section, false);
            Overlays.Add(locked);
        }
        var debug = Script<NotificationDebugScript>("Help", push.transform);
        Wire(debug);
        // Not shared, so the debug topic stays out of the type lookup; it is a scene object wired
        // now and hidden.
        debug.debugTopic = Script<TopicPrefabScript>("DebugTopic", debug.transform, false);
        Wire(debug.debugTopic);
        debug.debugTopic.gameObject.SetActive(false);

        var iap = Script<IAPControllerScript>("Supporter", c);
        Wire(iap);
        iap.supportBackgrounds = new[] { Add<Image>("Background", iap.transform) };
        iap.IAPProductPrefab = Prefab<IAPProductScript>("Product").gameObject;
        Nest(iap.IAPContent, "Scroll", "Products");
        Script<IAPSubControllerScript>("SupporterUpgrades", iap.transform);

        var ads = Script<AdControllerScript>("Ads", c);
        Wire(ads);
        // The postpone button is the bare child Wire made for a GameObject field, so the button
        // and canvas group are added here.
        ads.postponeButton.AddComponent<Button>();
        ads.postponeButton.AddComponent<CanvasGroup>();
        Nest(ads.rewardBox, "RewardArea");
    }
}
