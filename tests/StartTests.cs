/*
 * Checks startup in HostRun: the loading screen giving way to the main menu, the remembered menu
 * mode, the first-launch welcome, and the loading of bundled or downloaded data files. Downloaded
 * copies are written into the data folder before the run, so the loader must choose between them
 * and the bundled ones. Some tests also require that no "[error]" appears in the host's error log.
 */
using System.IO;
using Xunit;

/// <summary>Jobs 1 to 4: the start, the menu mode, the welcome on first launch and the data load.</summary>
public class StartTests
{
    [Fact]
    public void LoadingShowsPercentageThenMainReplacesIt()
    {
        using var host = new HostRun();
        var output = host.Run("show");
        // Progress reads 40% during loading, while the whole screen printed afterwards has no
        // Loading node left.
        Assert.Contains("Canvas/Loading/progress \"40%\"", output);
        var screen = output.Substring(output.IndexOf("$ show"));
        Assert.DoesNotContain("Loading", screen);
        Assert.Contains("MainMenu", screen);
        Assert.DoesNotContain("[error]", host.Errors);
    }

    [Fact]
    public void MenuModeSwitchesAndIsRememberedAcrossRuns()
    {
        using var host = new HostRun();
        // switchMenu moves from the PvE menu to the PvP one. The next run starts in PvP, so the
        // mode is stored.
        var first = host.Run("show MainMenuScript", "call MainMenuScript.switchMenu");
        Assert.Contains("pveMenuGO", first);
        Assert.Contains("~ Canvas/MainMenu/title \"<#f90236>Battle Royale (PvP) Mode", first);
        var second = host.Run("show MainMenuScript");
        Assert.Contains("pvpMenuGO", second.Substring(second.IndexOf("$ show")));
        Assert.DoesNotContain("pveMenuGO", second.Substring(second.IndexOf("$ show")));
    }

    [Fact]
    public void WelcomeShowsOnFirstLaunchOnlyAndPvETurnsOnAlertRefresh()
    {
        using var host = new HostRun();
        // On this first run the welcome shows before any command and closes after the PvE choice.
        // That choice also turns on alert refresh, stored as SSO_AUTO 1, and the wait gives the
        // alerts time to load.
        var first = host.Run("call MainMenuScript.welcomePvE", "wait 3", "show SSOController", "call MainMenuScript.showOfficialFAQ");
        var start = first.Substring(0, first.IndexOf("$ call"));
        Assert.Contains("~ Canvas/MainMenu/welcomeDialogTweener [shown]", start);
        Assert.Contains("~ Canvas/MainMenu/welcomeDialogTweener [hidden]", first.Substring(start.Length));
        Assert.Contains("llamaTitle \"Daily Llama - Upgrade Llama\"", first);
        Assert.Equal("1", host.Pref("SSO_AUTO"));
        Assert.Contains("> OpenURL: https://www.reddit.com/r/FortNiteBR/comments/83x7ew/fortnite_mobile_faq/", first);
        // The second run shows no welcome at start, and the PvP choice only switches the title.
        var second = host.Run("call MainMenuScript.welcomePvP");
        Assert.DoesNotContain("welcomeDialogTweener [shown]", second.Substring(0, second.IndexOf("$ call")));
        Assert.Contains("~ Canvas/MainMenu/title \"<#f90236>Battle Royale (PvP)", second);
    }

    [Fact]
    public void EveryScreenGetsItsDataAndCreditsListTheNames()
    {
        using var host = new HostRun();
        var output = host.Run("call HeroListScript.initAndShow", "show HeroListScript", "call TrapListScript.loadAndShow", "show TrapListScript", "show");
        Assert.Contains("title \"Soldier\"", output);
        Assert.Contains("title \"Constructor\"", output);
        Assert.Contains("title \"Wall Spikes\"", output);
        // The bare show at the end prints the credits as numbered names.
        Assert.Contains("1 - Aurora\n2 - Basil\n3 - Cobalt", output);
        Assert.DoesNotContain("[error]", host.Errors);
    }

    [Theory]
    [InlineData(2, "Newer Husk")]
    [InlineData(1, "Husk")]
    public void ANewerDownloadedCopyWinsOverTheBundledOne(int version, string firstMonster)
    {
        using var host = new HostRun();
        Directory.CreateDirectory(Path.Combine(host.DataDir, "data"));
        // The downloaded file is written with the given version. Version 2 wins over the bundled
        // copy, so Newer Husk comes first. Version 1 does not win, so the bundled Husk stays
        // first.
        File.WriteAllText(Path.Combine(host.DataDir, "data", "monsters"), "{\"version\":" + version + ",\"data\":[{\"title\":\"Newer Husk\",\"text\":\"x\"}]}");
        var output = host.Run("call TitledTextListScript#0.initAndShow", "call TitledButtonScript#0.clicked", "show MonsterViewControl");
        Assert.Contains("title \"" + firstMonster + "\"", output.Substring(output.IndexOf("$ show")));
    }

    [Fact]
    public void AnUnreadableDownloadedCopyFallsBackToTheBundledOne()
    {
        using var host = new HostRun();
        Directory.CreateDirectory(Path.Combine(host.DataDir, "data"));
        // An unparsable downloaded copy is skipped, and the log confirms that version 1 came from
        // the bundled copy.
        File.WriteAllText(Path.Combine(host.DataDir, "data", "traps"), "{ not json");
        var output = host.Run("call TrapListScript.loadAndShow", "show TrapListScript");
        Assert.Contains("title \"Wall Spikes\"", output);
        Assert.Contains("traps loaded, v: 1 :Bundled", host.Errors);
    }
}
