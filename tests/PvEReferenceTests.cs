/*
 * Drives the reference screens through the host program and checks transcript lines and stored
 * marks. One test serves a changed beta master list and trap file before its run, so an update
 * check inside the script replaces the trap data mid-run. Two tests start a second Run on the same
 * HostRun to see that a booked mark or an offense bonus was kept across a restart.
 */
using static HostRun;
using System.IO;
using Xunit;

/// <summary>Jobs 13 to 17: heroes, traps, weapon comparison, upgrade calculator, text lists.</summary>
public class PvEReferenceTests
{
    [Fact]
    public void HeroesPerksBonusesAndADetailWhoseMarksAreRemembered()
    {
        using var host = new HostRun();
        // Each click opens a screen from the one before it. Perks open from a hero row, then
        // heroes with that perk, then a hero's detail where status item 1 is booked, then bonuses,
        // then heroes with that bonus.
        var output = host.Run("call HeroListScript.initAndShow", "call HeroInfoPanelScript#0.showAbilities", "call AbilityInfoScript#2.clicked",
            "call HeroSubClassInfoScript#0.clicked", "set CBStatusItemScript#1.bookedToggle on", "close SubClassListScript", "call HeroInfoPanelScript#1.showBonuses", "call SupportBonusInfoScript#1.clicked");
        Assert.Contains("+ Canvas/Perks/title \"Soldier Perks/Abilities\"", output);
        Assert.Contains("+ Canvas/HeroList/title \"War Cry Heroes\"", output);
        Assert.Contains("+ Canvas/HeroList/content/HeroRow/title \"<color=#FCFF02FF>Sergeant</color> Jonesy\"", output);
        Assert.Contains("+ Canvas/HeroDetail/baseContent/basePanelPerks/contentPerks/PerkInfo/title \"War Cry\"", output);
        Assert.Contains("+ Canvas/Bonuses/contentBonus/BonusCard/title \"Melee Damage\"", output);
        Assert.Contains("+ Canvas/HeroList/title \"Melee Damage Heroes\"", output);
        // The key joins the hero's two names with a hyphen, followed by the R- part and BOOKED.
        Assert.Equal("1", host.Pref("Sergeant-Jonesy_R-4_BOOKED"));
        var second = host.Run("call HeroListScript.initAndShow", "call HeroInfoPanelScript#0.showSubclasses", "call HeroSubClassInfoScript#1.clicked", "show CBStatusBarScript");
        // The check matches the status bar's booked toggle followed by a RarityMarks row in the
        // orange colour whose booked toggle is ticked.
        Assert.Contains("bookedToggle [ ]\n    RarityMarks\n      background color:#E08A2FFF\n      ownedToggle [ ]\n      bookedToggle [x]", After(second, "show"));
    }

    [Fact]
    public void TrapsFilterAndDetailAlsoAfterATrapDataUpdate()
    {
        using var host = new HostRun();
        var beta = "www.statsapp.example/app-data/beta/master.json";
        // Replaces the quoted 9.9.9 with 1.0.0 in the beta master list. Together with the traps
        // file below, this makes the update check download traps version 3.
        host.Serve(beta, File.ReadAllText(Path.Combine(host.WebDir, beta)).Replace("\"9.9.9\"", "\"1.0.0\""));
        // The new trap file holds two traps, each with one version and an empty ingredient list.
        host.Serve("www.statsapp.example/app-data/beta/traps.json", "{\"version\":3,\"data\":[{\"title\":\"Wall Darts\",\"description\":\"Darts.\",\"img\":\"darts\",\"versions\":[{\"rarity\":\"Epic\",\"damage\":40,\"ingredients\":[]}]},{\"title\":\"Ceiling Gas\",\"description\":\"Gas.\",\"img\":\"gas\",\"versions\":[{\"rarity\":\"Rare\",\"damage\":10,\"ingredients\":[]}]}]}");
        // The type filter and trap detail first run on the original data. After the update check,
        // the list reloads with typeDD 2 and must list Ceiling Gas but not Wall Spikes.
        var output = host.Run("call TrapListScript.loadAndShow", "set TrapListScript.typeDD 3", "call TrapInfoScript#0.clicked", "call TrapInfoPanelScript.rarityClicked 4",
            "set UpdateHandler.betaToggle off", "call UpdateHandler.CheckForUpdates", "set TrapListScript.typeDD 2", "call TrapListScript.loadAndShow", "show TrapListScript");
        Assert.Contains("~ Canvas/TrapDetail/statsTitle \"Trap Stats - Legendary\"", output);
        Assert.Contains("+ Canvas/TrapDetail/title \"Floor Launcher\"", output);
        Assert.Contains("File Downloaded: traps version: 3", output);
        Assert.Contains("title \"Ceiling Gas\"", After(output, "show"));
        Assert.DoesNotContain("Wall Spikes", After(output, "show"));
        // Standard error must hold no error line, so the new trap data loaded without a logged
        // failure.
        Assert.DoesNotContain("[error]", host.Errors);
    }

    [Fact]
    public void WeaponComparisonByDropdownsAndSearchWithARememberedOffenseBonus()
    {
        using var host = new HostRun();
        var output = host.Run("call WeaponListScript.loadAndShow", "set WeaponListScript.wepCat2 1", "set WeaponComparisonScript.offenseInput 50", "set MeleeWeaponListScript.wepList2 1",
            "call WeaponListScript.SetSelector false", "set AutoCompleteScript#0.input ICE", "call AutoCompletePrefabScript#0.clicked");
        Assert.Contains("~ Canvas/WeaponCompare/RangedStats/statDmg/Diff \"+60\" color:#00FF00FF", output);
        // Reload's +2.5 is printed red while damage's +60 is green, so the colour does not follow
        // the sign alone.
        Assert.Contains("~ Canvas/WeaponCompare/RangedStats/statReload/Diff \"+2.5\" color:#FF0000FF", output);
        Assert.Contains("~ Canvas/WeaponCompare/RangedStats/statDmg/Value1 \"45\"", output);
        Assert.Contains("~ Canvas/WeaponCompare/RangedStats/w1Name \"Ice Shotgun\"", output);
        Assert.Contains("~ Canvas/WeaponCompare/MeleeStats/w2Name \"Frost Sword\"", output);
        // This new Run prints the comparison with 50 in its text, the offense bonus typed in the
        // first run.
        Assert.Contains("Text \"50\"", After(host.Run("show WeaponComparisonScript"), "show"));
    }

    [Fact]
    public void UpgradeCalculatorGivesXpForTheRarityAndAsksForInput()
    {
        using var host = new HostRun();
        // Level 3 to 10 gives 270 and 4200. Rarity 4 gives 810 and 12600, three times each. A
        // target of 2 below the current 3, and then an empty current level, give the two messages
        // checked below.
        var output = host.Run("set UpgradeCalcScript.currentLvlInput 3", "set UpgradeCalcScript.targetLvlInput 10", "call UpgradeCalcScript.rarityClicked 4", "set UpgradeCalcScript.targetLvlInput 2", "set UpgradeCalcScript.currentLvlInput");
        Assert.Contains("XP Gained from Recycle/Retire: 270 (Excluding base value).\n\nXP Required to Reach Target: 4200", output);
        Assert.Contains("XP Gained from Recycle/Retire: 810 (Excluding base value).\n\nXP Required to Reach Target: 12600", output);
        Assert.Contains("Enter a target level higher than your current to get upgrade info.", output);
        Assert.Contains("~ Canvas/UpgradeCalc/infoText \"Make sure the input is correct.\"", output);
    }

    [Fact]
    public void TextListsInEachLanguageWithPrevNextMonstersAndResources()
    {
        using var host = new HostRun();
        // langDD 2 switches list #3 to another language, and next moves the text view from the
        // clicked entry to the one after it.
        var output = host.Run("call TitledTextListScript#3.initAndShow", "set TitledTextListScript#3.langDD 2", "call TitledButtonScript#0.clicked", "call TitledTextViewControl.next",
            "call TitledTextListScript#0.initAndShow", "call TitledButtonScript#0.clicked", "call TitledTextListScript#4.initAndShow");
        Assert.Contains("~ Canvas/PvPTips/ListContent/TextButton/title \"Landung\"", output);
        Assert.Contains("~ Canvas/TextView/title \"Bauen\"", output);
        Assert.Contains("+ Canvas/MonsterView/image img:Husk", output);
        // The resource text is one printed string whose lines are joined with newlines.
        Assert.Contains("+ Canvas/Resources/ListContent/ResourceButton#2/text \"Rarity: Rare\nUses: Crafting energy weapons\nSources: Vending machines\nTiers: 3, 4\"", output);
    }
}
