/*
 * Exercises the app shell in HostRun: the remote descriptor and update dialog, one-time migration
 * and notice dialogs, settings, and descriptor-driven icon hiding. It also covers the rate, share
 * and feedback prompts, the hidden code panel, the random drop location, and device helpers such
 * as safe area, FPS and pinch zoom. Most checks rely on state carried between Run calls on one
 * host, such as skipped versions, the launch count in RATE_LAUNCHES and stored toggles. Env
 * entries change the version, platform, web base or safe area the host reports, and Serve edits
 * the served descriptor before a run.
 */
using static HostRun;
using System.IO;
using Xunit;

/// <summary>Jobs 5 to 12: remote update, migrations, settings, icon hiding, rate and share, the
/// hidden code panel, the random drop location and the device helpers.</summary>
public class ShellTests
{
    [Fact]
    public void RemoteUpdateDownloadsNewerFilesAndRemembersTheUsersChoices()
    {
        using var host = new HostRun();
        // The bare "show" prints the whole screen. SkipVersion, the message link and the beta
        // toggle are choices stored for later runs.
        var first = host.Run("show UpdateDialogScript", "show", "call UpdateDialogScript.SkipVersion", "call ImportantMessageDialogScript.openURL", "set UpdateHandler.betaToggle off");
        Assert.Contains("versionText \"Versions - Latest: 2.0.0 | This: 1.9.0\"", first);
        Assert.Contains("patchNotes \"Latest Patch Notes:\n- New map markers", first);
        Assert.Contains("4 - Delta\"", After(first, "show"));
        // One downloaded data file takes effect only after a restart, while another is rejected
        // because it needs a newer app version.
        Assert.Contains("heroes was updated, taking effect after restart.", first);
        Assert.Contains("File requires newer App version", host.Errors);
        Assert.Contains("message \"Servers are back up after maintenance. Tap message for more info.\"", first);
        Assert.Contains("> OpenURL: https://www.statsapp.example/status", first);
        // mcredits is a downloaded data file that must be on disk after the first run.
        Assert.True(File.Exists(Path.Combine(host.DataDir, "data", "mcredits")));

        // The second run checks what the first stored: a later latest version and a hidden
        // announcement. NeverShow and deleteFiles then purge the downloaded data folder.
        var second = host.Run("show UpdateHandler", "show ImportantMessageDialogScript", "call UpdateDialogScript.NeverShow", "call UpdateHandler.deleteFiles");
        Assert.Contains("Master Descriptor Found for Beta", second);
        Assert.Contains("Latest version is: 2.1.0", second);
        Assert.Contains("Announcement [hidden]", second);
        Assert.Contains("Persisted Data has been purged", second);
        Assert.False(Directory.Exists(Path.Combine(host.DataDir, "data")));

        // After NeverShow the update dialog stays hidden even though a newer version exists.
        var third = host.Run("show UpdateDialogScript");
        Assert.Contains("UpdateDialog [hidden]", After(third, "show"));
    }

    [Fact]
    public void VersionsCompareByPartSoTwoDigitPartsAreOlderThanTheNextMajor()
    {
        using var host = new HostRun();
        // Versions compare part by part. 10 is above 9 in the middle part, but 1 is below 2 in the
        // first, so 1.10.0 is still older than 2.0.0 and the dialog shows. A plain string
        // comparison would rank "1.10.0" below "1.9.0".
        host.Env["APP_VERSION"] = "1.10.0";
        Assert.Contains("~ Canvas/UpdateDialog [shown]", host.Run());
        Assert.Contains("File requires newer App version", host.Errors);
    }

    [Fact]
    public void WithTheWebDownTheVersionTextSaysTheDescriptorCouldNotLoad()
    {
        using var host = new HostRun();
        // Pointing the web base at a port where nothing listens makes the descriptor download
        // fail.
        host.Env["APP_WEB_BASE"] = "http://127.0.0.1:9";
        Assert.Contains("versionText \"Unable to load Master Descriptor\"", host.Run());
    }

    [Fact]
    public void MigrationMovesOldMarksOnceAndCountsThem()
    {
        using var host = new HostRun();
        host.Prefs("{\"RATE_LAUNCHES\":1,\"Commando_R-2_OWNED\":1,\"WEAPON_Semi-Auto Pistol_OWNED\":1,\"WEAPON_Semi-Auto Pistol_BOOKED\":1}");
        var first = host.Run("show ImportantDialogScript", "call MyWeaponsListScript.loadAndShow", "set MyWeaponsListScript.myWepCategories 2", "show MyWeaponsListScript");
        Assert.Contains("title \"Data Migrated\"", first);
        Assert.Contains("migrated 1 owned/booked entries", first);
        // The weapon under its new name keeps both marks, owned and booked.
        Assert.Contains("weaponName \"Semi-Auto Handgun\"\n          ownedToggle [x]\n          bookedToggle [x]", After(first, "show MyWeaponsListScript"));
        Assert.Equal("1", host.Pref("Commando-Ramirez_R-2_OWNED"));
        // A further run shows no dialog, so the migration notice appears only once.
        Assert.Contains("ImportantDialog [hidden]", After(host.Run("show ImportantDialogScript"), "show"));
    }

    [Fact]
    public void MajorChangesShowFromTheThirdLaunchOnce()
    {
        using var host = new HostRun();
        // With two launches stored this run is the third, which shows the major changes dialog.
        // The run after it does not.
        host.Prefs("{\"RATE_LAUNCHES\":2}");
        Assert.Contains("title \"Major Changes Made\"", host.Run("show ImportantDialogScript"));
        Assert.Contains("ImportantDialog [hidden]", After(host.Run("show ImportantDialogScript"), "show"));
    }

    [Fact]
    public void SettingsTogglesAreStoredAndShown()
    {
        using var host = new HostRun();
        // The toggles are set in one run and read in a fresh one, so the check is on stored
        // values.
        host.Run("set SettingsScript.newsRefreshToggle off", "set SettingsScript.orientToggle off");
        var second = host.Run("call SettingsScript.refreshAndShow", "show SettingsScript");
        Assert.Contains("orientToggle [ ]\n  missionRefreshToggle [x]\n  newsRefreshToggle [ ]\n  fsToggle [x]", second);
        // With news refresh off, refreshAndShow does not fetch news.
        Assert.DoesNotContain("Fetching news", second);
    }

    [Fact]
    public void IconsHideWhenTheDescriptorSaysSoUntilEnoughLaunches()
    {
        using var host = new HostRun();
        var master = "www.statsapp.example/app-data/prod/master.json";
        // With hideIcons2 1 and iconsLaunches 2, the first run shows plain icons and no hero
        // icons, and the second has no feedback button. By the third run the hero icons are back.
        host.Serve(master, File.ReadAllText(Path.Combine(host.WebDir, master)).Replace("\"hideIcons2\": 0", "\"hideIcons2\": 1").Replace("\"iconsLaunches\": -1", "\"iconsLaunches\": 2"));
        var first = host.Run("show MainMenuScript");
        Assert.Contains("CollectionIcon img:unknown\n    PlainIcons", After(first, "show"));
        Assert.DoesNotContain("HeroIcons", After(first, "show"));
        Assert.DoesNotContain("FeedbackButton", After(host.Run("show IconRemovalScript"), "show"));
        var third = host.Run("show MainMenuScript");
        Assert.Contains("HeroIcons", After(third, "show"));
    }

    [Fact]
    public void RateShareSocialAndFeedbackAnswers()
    {
        using var host = new HostRun();
        host.Prefs("{\"RATE_LAUNCHES\":2}");
        // The three-second wait brings up the rate prompt. Each alert line answers the prompt open
        // at that point, and sharing stores AD_SHARE_DONE.
        var output = host.Run("wait 3", "alert Sure", "call RateMeScript.ShareButtonClicked", "alert Yes", "call SocialScript.openTwitter", "call DataControlScript.FeedbackClicked", "alert Yes");
        Assert.Contains("> Alert: Rate App |", output);
        Assert.Contains("> OpenURL: https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID", output);
        Assert.Contains("> Share: Playing Fortnite? Check out this awesome App! http://companion-app.example/", output);
        Assert.Contains("> OpenURL: https://twitter.com/SyrerexDev", output);
        Assert.Contains("> OpenURL: mailto:feedback@companion-dev.example?subject=Feedback%20-%20Fortnite%20Companion%20(A-1.9.0-1)", output);
        // An answered rate prompt stores -1 as its target.
        Assert.Equal("-1", host.Pref("RATE_TARGET"));
        Assert.Equal("1", host.Pref("AD_SHARE_DONE"));
    }

    [Fact]
    public void RateLaterMovesTheTargetSixLaunchesOn()
    {
        using var host = new HostRun();
        host.Prefs("{\"RATE_LAUNCHES\":2}");
        // With RATE_LAUNCHES 2 this run is launch 3, and "Maybe Later" moves the target six
        // launches on: 3 + 6 = 9.
        host.Run("wait 3", "alert Maybe Later");
        Assert.Equal("9", host.Pref("RATE_TARGET"));
    }

    [Fact]
    public void HiddenCodePanelOpensAfterTheTapsAndRefusesAWrongCode()
    {
        using var host = new HostRun();
        // Five taps keep the code panel hidden and the sixth opens it. A wrong seven-digit code
        // only shows a toast and leaves adFree unset.
        var output = host.Run("call SneakyScript.clicked", "call SneakyScript.clicked", "call SneakyScript.clicked", "call SneakyScript.clicked", "call SneakyScript.clicked", "show SneakyScript", "call SneakyScript.clicked", "show SneakyScript", "set SneakyScript.input 1234567", "call SneakyScript.validate");
        Assert.Contains("CodePanel [hidden]", output.Substring(output.IndexOf("$ show SneakyScript")));
        Assert.Contains("~ Canvas/CodePanel [shown]", output);
        Assert.Contains("> Toast: Something isn't right...", output);
        Assert.Null(host.Pref("adFree"));
    }

    [Fact]
    public void RandomLocationIsRevealedCharacterByCharacter()
    {
        using var host = new HostRun();
        var output = host.Run("call RandomLocationScript.randomAndShow", "wait 2", "show RandomLocationScript");
        // The first revealed text is an upper-case letter followed by at most three lower-case
        // ones. After two seconds the full two-word name is the last thing shown before quit.
        Assert.Matches("\\+ Canvas/RandomLocation/locHolder/location \"[A-Z][a-z]{0,3}\"\n", output);
        Assert.Matches("location \"[A-Z][a-z]+ [A-Z][a-z]+\"\n\\$ quit", output);
    }

    [Fact]
    public void SafeAreaFpsAndPinchZoomWithinBounds()
    {
        using var host = new HostRun();
        host.Env["APP_PLATFORM"] = "IPhonePlayer";
        // The safe area reads as x, y, width and height. The expected anchors fit a
        // 1920-pixel-high screen: 96/1920 = 0.05 and (96 + 1728)/1920 = 0.95.
        host.Env["APP_SAFE_AREA"] = "0,96,1080,1728";
        // pinch 1 gives scale 1.5 and pinch 10 stops at 3. pinch -30 leaves the canvas with no
        // scale shown, which is its lower bound.
        var output = host.Run("show iPhoneXScript", "wait 5", "show ShowFPS", "pinch 1", "pinch 10", "pinch -30");
        Assert.Contains("panel anchors:(0, 0.05)-(1, 0.95)", output);
        // After five seconds the FPS text must read 30 or 31.
        Assert.Matches("fpsText \"3[01]\"", output);
        Assert.Contains("~ Canvas scale:1.5", output);
        Assert.Contains("~ Canvas scale:3", output);
        Assert.Contains("~ Canvas\n", output);
    }
}
