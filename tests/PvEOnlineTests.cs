/*
 * Runs the host program against the alert and profile files the local web server holds, and checks
 * the transcript, standard error and stored prefs. Some tests change what a later Run meets by
 * deleting or adding files in WebDir or rewriting playerprefs.json. The server then answers
 * differently, or the program starts from new prefs, on the same HostRun.
 */
using static HostRun;
using System.IO;
using Xunit;

/// <summary>Jobs 25 to 27: mission alerts and the daily llama, the PvE profile with favourites
/// and cooldowns, and the research alarm.</summary>
public class PvEOnlineTests
{
    [Fact]
    public void AlertsAreListedPerRegionAndTheFiltersHideAtTheNextRefresh()
    {
        using var host = new HostRun();
        // The filters change after the first fetch, and refresh False runs before the final show,
        // which must reflect the changed filters.
        var output = host.Run("call SSOController.refreshAndOpen", "set AlertFiltersScript.filterHeroXP off", "set GroupMissionFiltersScript.filterPlank off", "call SSOController.refresh False", "show SSOController");
        Assert.Contains("+ Canvas/Alerts/llamaTitle \"Daily Llama - Upgrade Llama\"", output);
        Assert.Contains("+ Canvas/Alerts/baseScrollContent/missionAlertsPanel/content/Location#3/Text \"Twine Peaks (Expires in", output);
        Assert.Contains("+ Canvas/Alerts/baseScrollContent/stormContentCard/stormContent/AlertRow/rewards \"3 FIRE-UP!\"", output);
        Assert.Contains("groupContent/MegaAlertRow/alertRewards \"50 vBucks\"", output);
        var shown = After(output, "show");
        // Only the part before stormContentCard is searched for Hero XP, so the storm card below
        // it is left out of this check.
        Assert.DoesNotContain("100 Hero XP", shown.Substring(0, shown.IndexOf("stormContentCard")));
        Assert.Contains("Text \"Plankerton hidden due to filter.\"", shown);
        // Turning filterHeroXP off is stored as 0 under this key.
        Assert.Equal("0", host.Pref("FILTER_REWARD_HEROXP"));
    }

    [Fact]
    public void ARefreshWithinFiveMinutesDoesNotFetchAgain()
    {
        using var host = new HostRun();
        // Both opens happen in one run, and the refresh log line on standard error appears once,
        // so the second open reused the first fetch.
        var output = host.Run("call SSOController.refreshAndOpen", "close SSOController", "call SSOController.refreshAndOpen");
        Assert.Equal(1, System.Text.RegularExpressions.Regex.Matches(host.Errors, "Refreshing Alerts \\(Older than 5 min\\)").Count);
        Assert.Contains("+ Canvas/Alerts/llamaTitle \"Daily Llama - Upgrade Llama\"", After(output, "call SSOController.refreshAndOpen"));
    }

    [Fact]
    public void WithAutoRefreshTheStartFetchesAndAFailedRequestShowsItsError()
    {
        using var host = new HostRun();
        host.Prefs("{\"SSO_AUTO\":1,\"RATE_LAUNCHES\":1}");
        // With SSO_AUTO seeded, the program fetches on its own, and wait 2 gives the fetch time to
        // finish before show.
        Assert.Contains("llamaTitle \"Daily Llama - Upgrade Llama\"", After(host.Run("wait 2", "show SSOController"), "show"));
        // With the alerts file gone, the local server answers 404, and the next run prints that
        // status in its log text.
        File.Delete(Path.Combine(host.WebDir, "api.stormshield.one/v2/api.json"));
        Assert.Contains("logText \"ERROR: 404 Not Found | \"", After(host.Run("wait 3", "show SSOController"), "show"));
    }

    [Fact]
    public void PvEProfileSearchFavouritesAndMyAccountCooldowns()
    {
        using var host = new HostRun();
        var output = host.Run("set SSOPvESearchScript.tmpIF Ranger Fox", "call SSOPvESearchScript.searchProfile", "show StWStatsRowPrefab", "call SSOPvESearchScript.addFavorite", "call SSOPvESearchScript.SetAsMyAccount",
            "call AlertCDInfoScript.Clicked", "show AlertCDInfoScript", "set SSOPvESearchScript.tmpIF nobody", "call SSOPvESearchScript.searchProfile", "show SSOPvESearchScript");
        Assert.Contains("> Toast: My Account set to: Ranger Fox", output);
        Assert.Contains("> Toast: Refreshing Cooldowns...", output);
        Assert.Contains("regularAlertCDs \"3\"\n  regularAlertTime \"--\"\n  stormsAlertCDs \"2\"", After(output, "show AlertCDInfoScript"));
        var profile = After(output, "show SSOPvESearchScript");
        Assert.Contains("logText \"No Profile found...\"", profile);
        Assert.Contains("favDD <*- Favorites -*|Ranger Fox>", profile);
        Assert.Contains("title \"Power Level (est):\"\n  value \"82.46\"", After(output, "show StWStatsRowPrefab"));

        // Adds "nobody" to the stored favourites by text replacement. The list is a JSON string
        // stored inside playerprefs.json, so its quotes are escaped, hence the backslashes.
        host.Prefs(File.ReadAllText(Path.Combine(host.DataDir, "playerprefs.json")).Replace("Ranger Fox\\\"]", "Ranger Fox\\\",\\\"nobody\\\"]"));
        // removeFavorite runs while "nobody" is the current search, and the dropdown afterwards
        // holds only Ranger Fox. The search with an empty tmpIF then gives the empty-input
        // message.
        var second = host.Run("set SSOPvESearchScript.tmpIF Ranger Fox", "call SSOPvESearchScript.searchProfile", "set SSOPvESearchScript.tmpIF nobody", "call SSOPvESearchScript.searchProfile", "call SSOPvESearchScript.removeFavorite", "set SSOPvESearchScript.tmpIF", "call SSOPvESearchScript.searchProfile", "show SSOPvESearchScript");
        Assert.Contains("favDD <*- Favorites -*|Ranger Fox>", After(second, "show"));
        Assert.Contains("logText \"Input Field Empty...\"", After(second, "show"));
        Assert.Equal("Ranger Fox", host.Pref("MY_PVE_ACCOUNT"));

        // A profile that fails to parse says so; a new search ends a stale profile's refresh.
        var fox = File.ReadAllText(Path.Combine(host.WebDir, "api.stormshield.one/pve/stats/Ranger Fox.json"));
        // Grey Elk's copy turns a quoted 212 into a non-numeric string, so processing that profile
        // fails with the error message checked below.
        host.Serve("api.stormshield.one/pve/stats/Grey Elk.json", fox.Replace("Ranger Fox", "Grey Elk").Replace("\"212\"", "\"lots\""));
        // Old Bear's copy marks the profile stale. The Ranger Fox search that follows must end Old
        // Bear's refresh, so after wait 8 the log still reads Ranger Fox loaded.
        host.Serve("api.stormshield.one/pve/stats/Old Bear.json", fox.Replace("Ranger Fox", "Old Bear").Replace("\"stale\": false", "\"stale\": true"));
        var third = host.Run("set SSOPvESearchScript.tmpIF Grey Elk", "call SSOPvESearchScript.searchProfile", "set SSOPvESearchScript.tmpIF Old Bear", "call SSOPvESearchScript.searchProfile",
            "wait 1", "set SSOPvESearchScript.tmpIF Ranger Fox", "call SSOPvESearchScript.searchProfile", "wait 8", "show SSOPvESearchScript");
        Assert.Contains("~ Canvas/PvEProfile/logText \"Error processing data(fields may be incorrect), please report.\"", third);
        Assert.Contains("logText \"Profile Loaded: Ranger Fox\"", After(third, "show"));
    }

    [Fact]
    public void ResearchAlarmSchedulesANotificationForTheHoursToTheCap()
    {
        using var host = new HostRun();
        var output = host.Run("set SSOPvESearchScript.tmpIF Ranger Fox", "call SSOPvESearchScript.searchProfile", "call SSOPvESearchScript.scheduleResearch",
            "call ResearchAlarmScript.generationBoxClicked 1", "call ResearchAlarmScript.limitBoxClicked 1", "set ResearchAlarmScript.offsetInput -2", "call ResearchAlarmScript.scheduleNotif", "alert Ok");
        Assert.Contains("~ Canvas/ResearchAlarm/genText \"Limit will be reached in 17.8 hours.", output);
        Assert.Contains("2 hours sooner due to offset.\"", output);
        // 56880 s is 15.8 hours: the 17.8 hours to the limit less the 2-hour offset typed into
        // offsetInput.
        Assert.Contains("> Notification scheduled: Time to collect Fortnite Research Points in 56880 s", output);
        Assert.Contains("> Alert: Notification Scheduled |", output);
        // The limit box chosen with limitBoxClicked 1 is stored as index 1.
        Assert.Equal("1", host.Pref("RESEARCH_LIMIT_INDEX"));
    }
}
