/*
 * Each test starts the host program through HostRun, with a fresh data folder and the local web
 * server, types a script of commands and checks the printed transcript. After cuts the transcript
 * at the last time a command was typed, so a check sees only what a later show printed. A second
 * Run on the same HostRun points the program at the same data folder, so whatever the first run
 * stored is read back on the next start.
 */
using static HostRun;
using System.IO;
using Xunit;

/// <summary>Jobs 35 and 36: battle pass challenges and the map.</summary>
public class BattlePassAndMapTests
{
    [Fact]
    public void SectionsTrackChallengesAndTheSummaryListsTheRemainingOnes()
    {
        using var host = new HostRun();
        // Row 1's doneToggle is turned on twice, in two different checklists, and the summary
        // assertion below expects two challenges done afterwards.
        var output = host.Run("call PvPBPChallengeScript.initAndShow", "call BPInfoPrefabScript#0.showTracking", "set BPChallengeCheckPrefabScript#1.doneToggle on", "close BPCheckListPanel",
            "call BPSummaryScript.clicked", "set BPChallengeCheckPrefabScript#1.doneToggle on", "wait 4", "show BPCheckListPanel", "call BPInfoPrefabScript#1.showGuide", "call PvPBPChallengeScript.openYoutube");
        Assert.Contains("+ Canvas/BattlePass/content/Section#1/rewardText \"0/15\"", output);
        Assert.Contains("~ Canvas/BattlePass/content/Section/progressText \"1/3\"", output);
        Assert.Contains("~ Canvas/BattlePass/Summary/rewardText \"Rewards: 5/25\"", output);
        Assert.Contains("+ Canvas/Checklist/title \"Remaining Challenges\"", output);
        Assert.Contains("~ Canvas/BattlePass/Summary/progressText \"Challenges: 2/5\"", output);
        // After with "show" keeps only the listing of BPCheckListPanel printed by the last
        // command, so the remaining-challenge checks see nothing printed before it.
        var remaining = After(output, "show");
        Assert.DoesNotContain("Search 7 chests", remaining);
        Assert.DoesNotContain("Visit a gas station", remaining);
        Assert.Contains("Eliminate 3 opponents", remaining);
        Assert.Contains("+ Canvas/FullImage/Frame/image img:sprite 800x600", output);
        Assert.Contains("> OpenURL: https://www.youtube.example/channel/streamer", output);
        // This Run restarts the program on the same data folder, so the section's progress rising
        // from 1/3 to 2/3 shows the ticks were stored and read back.
        var second = host.Run("call PvPBPChallengeScript.initAndShow");
        Assert.Contains("+ Canvas/BattlePass/content/Section/progressText \"2/3\"", second);
    }

    [Fact]
    public void MapMarkersFiltersGridRemoteMapScreenshotsAndGuides()
    {
        using var host = new HostRun();
        // Three filters are turned off and the chest filter is turned back on, so the final show
        // should list chests and ammo boxes but neither vending machines nor the grid coordinates.
        var output = host.Run("call MapChestScript.loadIfNeeded", "show MapChestScript", "set MapFilterScript.vendingToggle off", "set MapFilterScript.chestToggle off", "set MapFilterScript.gridToggle off",
            "set MapFilterScript.chestToggle on", "call MapChestPrefabScript#0.clicked", "call MapGuidesScript.openGuide 0", "call MapChestScript.openURL", "show MapChestScript");
        Assert.Contains("~ Canvas/Map/mapImage img:sprite 2048x2048", output);
        Assert.Contains("+ Canvas/Map/coords/CoordsTop/Label#25/Text \"Z\"", output);
        Assert.Contains("+ Canvas/Map/coords/CoordsSide/Label#25/Text \"26\"", output);
        // The text before the first "$ set" holds only the first two commands, so After finds the
        // first show and these marker checks run on the listing made before any filter changed.
        var before = After(output.Substring(0, output.IndexOf("$ set")), "show");
        // In the printed tree an icon line follows its Marker line, indented six spaces, so each
        // check ties one icon to a marker row.
        Assert.Contains("Marker\n      icon img:chest", before);
        Assert.Contains("Marker\n      icon img:vending", before);
        Assert.Contains("Marker\n      icon img:shoppingcart", before);
        Assert.Contains("Marker\n      icon img:ammobox", before);
        Assert.Contains("+ Canvas/ChestScreenshot/title \"Screenshot Loaded\"", output);
        Assert.Contains("+ Canvas/ChestScreenshot/image img:sprite 1980x1080", output);
        Assert.Contains("+ Canvas/FullImage/title \"Chest Spots\"", output);
        Assert.Contains("> OpenURL: http://www.fortnitechests.info/", output);
        var after = After(output, "show");
        Assert.Contains("icon img:chest", after);
        Assert.DoesNotContain("img:vending", after);
        Assert.DoesNotContain("coords", after);
        Assert.Contains("img:ammobox", after);
    }

    [Fact]
    public void AnEmptyVendingUpdateLeavesTheLoadedMarkersAlone()
    {
        using var host = new HostRun();
        var beta = "www.statsapp.example/app-data/beta/master.json";
        // Inserts a vendingmachines entry with version 3 into the beta master list, right before
        // the mcredits entry, by plain text replacement. The replaced text must match the file's
        // layout exactly, whitespace included, or nothing is inserted.
        host.Serve(beta, File.ReadAllText(Path.Combine(host.WebDir, beta)).Replace("{\n   \"type\": \"mcredits\"", "{\"type\":\"vendingmachines\",\"minVersion\":\"1.0.0\",\"version\":3},{\n   \"type\": \"mcredits\""));
        // The vending file served for that entry carries a version and no other field.
        host.Serve("www.statsapp.example/app-data/beta/vendingmachines.json", "{\"version\":3}");
        // Markers load both before and after the update check, so the final show tells whether the
        // downloaded file, which holds only a version, replaced the markers already loaded.
        var output = host.Run("call MapChestScript.loadIfNeeded", "set UpdateHandler.betaToggle off", "call UpdateHandler.CheckForUpdates", "call MapChestScript.loadIfNeeded", "show MapChestScript");
        Assert.Contains("File Downloaded: vendingmachines version: 3", output);
        Assert.Contains("icon img:vending", After(output, "show"));
        // Errors holds the program's standard error from this Run only.
        Assert.DoesNotContain("[error]", host.Errors);
    }
}
