/*
 * Drives the collection book screens through the host program and checks three things: the
 * transcript, the trees printed by show commands and cut out with After, and the stored
 * PlayerPrefs read back with Pref. Several tests run the program twice on one HostRun, or seed
 * playerprefs.json with Prefs before running. Both work because every run uses the same data
 * folder. This is how marks set in one run are checked in the next, and how the summary is given
 * known counts.
 */
using static HostRun;
using Xunit;

/// <summary>Jobs 18 to 24: my heroes, traps, weapons, leads and survivors, events, the summary and
/// the reward tables.</summary>
public class CollectionBookTests
{
    [Fact]
    public void MyHeroesMarksAreRememberedAndShowOnTheHeroDetailBar()
    {
        using var host = new HostRun();
        var first = host.Run("call MyHeroesListScript.showNinjas", "set MyHeroRarityScript#1.ownedToggle on");
        Assert.Contains("+ Canvas/MyHeroes/title \"My Ninjas\"", first);
        Assert.Contains("~ Canvas/MyHeroes/content/HeroMarks#1/ownedToggle [x]", first);
        // The second run reaches the marked hero two ways, through its list and through the hero
        // list's subclass detail, so the kept mark must show both in the list and on the detail's
        // status bar.
        var second = host.Run("call MyHeroesListScript.showNinjas", "show MyHeroesListScript", "call HeroListScript.initAndShow", "call HeroInfoPanelScript#1.showSubclasses", "call HeroSubClassInfoScript#0.clicked", "show CBStatusBarScript");
        // The colour line comes just before the toggle, so the check ties the ticked toggle to the
        // row with that background colour.
        Assert.Contains("background color:#A149E0FF\n      ownedToggle [x]", After(second, "show MyHeroesListScript"));
        Assert.Contains("RarityMarks\n      background color:#A149E0FF\n      ownedToggle [x]", After(second, "show CBStatusBarScript"));
    }

    [Fact]
    public void MyTrapsListEveryVersionWithThePlacementFilter()
    {
        using var host = new HostRun();
        var output = host.Run("call MyTrapsListScript.loadAndShow", "set MyTrapsListScript.typeDD 2", "set MyTrapScript#1.bookedToggle on", "show MyTrapsListScript");
        // This row is added while the list loads, before typeDD changes, so the check sees the
        // unfiltered list.
        Assert.Contains("+ Canvas/MyTraps/content/TrapMarks#7/title \"Healing Pad\"", output);
        var shown = After(output, "show");
        Assert.Contains("title \"Ceiling Zapper\"", shown);
        Assert.DoesNotContain("Wall Spikes", shown);
        // Pref reads the key straight from playerprefs.json in the data folder and gives null when
        // the key is absent, so a missing mark fails this equality.
        Assert.Equal("1", host.Pref("Ceiling Zapper_R-3_BOOKED"));
    }

    [Fact]
    public void MyWeaponsEveryCategoryWithItsGroupsAndMarks()
    {
        using var host = new HostRun();
        // Category 10 is Hardware, the last of the eleven entries in the dropdown listed below,
        // and its list holds the Tools group checked next.
        var output = host.Run("call MyWeaponsListScript.loadAndShow", "set MyWeaponsListScript.myWepCategories 10", "set WeaponBookScript#0.ownedToggle on");
        // The full category list is checked here as it was printed at load, before the category
        // changed.
        Assert.Contains("myWepCategories <*Assault Rifles*|Shotguns|Pistols|Snipers|Explosive Weapons|Swords|Axes|Spears|Scythes|Clubs|Hardware>", output);
        Assert.Contains("~ Canvas/MyWeapons/contentMyWeps/WeaponGroup/groupTitle \"Tools\"", output);
        Assert.Equal("1", host.Pref("WEAPON_Plumber Wrench_OWNED"));
    }

    [Fact]
    public void LeadsSurvivorsAndDefendersPagesKeepTheirMarks()
    {
        using var host = new HostRun();
        // The first run sets toggles on four different pages, with [n] picking one toggle from a
        // row's array. The second run restarts the program and must still show them.
        host.Run("call MyMythicLeadsListScript.showDefenderPage", "set MyMythicSurvivorScript#0.bookedToggles[1] on", "set MyLeadSurvivorsScript#2.ownedToggles[4] on",
            "set MySurvivorsScript#3.bookedToggle on", "set MyDefenderScript#1.bookedToggles[3] on");
        var output = host.Run("call MyMythicLeadsListScript.showLeadsPage", "show MyMythicLeadsListScript");
        // In the printed tree Owned and Booked follow the row's name, so each check pins which
        // toggle of which row was kept.
        Assert.Contains("Row1\n        Name \"Doctor Sven (Cooperative)\"\n        Owned [ ]\n        Booked [x]", output);
        Assert.Contains("Row4\n        Name \"Legendary\"\n        Owned [x]", output);
        Assert.Contains("title \"Epic Survivors\"\n      background color:#A149E0FF\n      ownedToggle [ ]\n      bookedToggle [x]", output);
        Assert.Contains("title \"Sniper Defender\"", output);
        Assert.Equal("1", host.Pref("DEFENDER_Sniper Defender_R-3_BOOKED"));
    }

    [Fact]
    public void EventsListTheEventsWithACollectionBookAndTheirHeroesAndWeapons()
    {
        using var host = new HostRun();
        // Switching eventsDD to entry 1 rewrites the rows, which is why the Ice Shotgun line
        // starts with "~" while the earlier Plumber Wrench row starts with "+".
        var output = host.Run("call CBEventListScript.initShow", "set CBEventListScript.eventsDD 1");
        Assert.Contains("+ Canvas/Events/eventsDD <*Blockbuster*|Frostnite>", output);
        Assert.Contains("+ Canvas/Events/content/WeaponGroup/basePanel/WeaponMarks#1/weaponName \"Plumber Wrench", output);
        Assert.Contains("~ Canvas/Events/content/WeaponGroup/basePanel/WeaponMarks/weaponName \"Ice Shotgun", output);
    }

    [Fact]
    public void SummaryCountsBookedPerRarityAndListsTheMissingOnes()
    {
        using var host = new HostRun();
        // Seeds two booked marks so the summary has known counts. The R-2 and R-0 parts of the
        // keys match Box2 of the soldier row and Box0 of the defender row in the assertions below.
        host.Prefs("{\"Commando-Ramirez_R-2_BOOKED\":1,\"DEFENDER_Melee Defender_R-0_BOOKED\":1}");
        var output = host.Run("call CBSummaryScript.Summarize", "show CBSummaryScript", "call CBSumHeroRowScript#0.statClicked 2", "call CBSumHeroRowScript#0.statClicked 3", "call CBSumEventRowScript#0.statClicked 4");
        var summary = After(output, "show");
        // Each box prints either "-" or booked over total, and the defender row's box 1 reads 0/2
        // with nothing booked there.
        Assert.Contains("soldierRow\n    Box0 color:#9D9D9DFF\n      Count \"-\"\n    Box1 color:#5DB02EFF\n      Count \"-\"\n    Box2 color:#3C8BDFFF\n      Count \"1/1\"", summary);
        Assert.Contains("defenderRow\n    Box0 color:#9D9D9DFF\n      Count \"1/1\"\n    Box1 color:#5DB02EFF\n      Count \"0/2\"", summary);
        Assert.Contains("EventRow\n          title \"Blockbuster\"", summary);
        // The expected text runs from this command to the next "$", so the toast must be the
        // command's only output.
        Assert.Contains("$ call CBSumHeroRowScript#0.statClicked 2\n> Toast: Nothing to show\n$", output);
        Assert.Contains("+ Canvas/MyHeroes/title \"Missing Epic Soldiers\"", output);
        Assert.Contains("+ Canvas/Events/content/HeroMarks/title \"Star <color=#FCFF02FF>Raider</color>\"", output);
    }

    [Fact]
    public void SummaryRunsFourTimesForFreeThenShowsTheSupportPanel()
    {
        using var host = new HostRun();
        var output = host.Run("call CBSummaryScript.Summarize", "call CBSummaryScript.Summarize", "call CBSummaryScript.Summarize", "call CBSummaryScript.Summarize", "call CBSummaryScript.Summarize");
        // Only the fifth call prints the SupportInfo line, and EndsWith pins it as the last output
        // before the quit that Run types.
        Assert.EndsWith("$ call CBSummaryScript.Summarize\n~ Canvas/SupportInfo [shown]\n$ quit\n", output);
        Assert.Equal(1, System.Text.RegularExpressions.Regex.Matches(output, "SupportInfo \\[shown\\]").Count);
        // After five calls the stored count is 4, because the fifth call showed the panel.
        Assert.Equal("4", host.Pref("CB_SUMMARY_FREE_USES"));
        // Prefs overwrites the whole file, so the free-use counter is dropped along with
        // everything else. With SLEVEL 2, five more calls never show the panel.
        host.Prefs("{\"SLEVEL\":2}");
        Assert.DoesNotContain("SupportInfo [shown]", host.Run("call CBSummaryScript.Summarize", "call CBSummaryScript.Summarize", "call CBSummaryScript.Summarize", "call CBSummaryScript.Summarize", "call CBSummaryScript.Summarize"));
    }

    [Fact]
    public void RewardTablesShowEachPage()
    {
        using var host = new HostRun();
        // Both tables are switched to page 6. The absence of Day 337 shows that Day 336 is the
        // daily table's last row on that page.
        var output = host.Run("call CBRewardsScript.initAndShow", "call CBRewardsScript.dropDownChanged 6", "call DailyRewardsScript.initAndShow", "call DailyRewardsScript.dropDownChanged 6", "show DailyRewardsScript");
        Assert.Contains("~ Canvas/CollectionRewards/content/RewardRow#49/level \"Level 350\"", output);
        Assert.Contains("~ Canvas/DailyRewards/content/DailyRow#35/day \"Day 336\"", output);
        Assert.DoesNotContain("Day 337", output);
    }
}
