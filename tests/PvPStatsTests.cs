/*
 * Drives the player stats, compare and leaderboard screens through HostRun with typed commands and
 * checks the text the host prints. Each test owns one host. Several Run calls on the same host see
 * the preferences that earlier runs stored, which is how favourites are checked across runs. Serve
 * swaps a web file before a run so a chosen profile reply can be set up.
 */
using static HostRun;
using System.IO;
using Xunit;

/// <summary>Jobs 28 to 30: player stats with filters and favourites, comparing two players, and
/// the leaderboard.</summary>
public class PvPStatsTests
{
    [Fact]
    public void PlayerStatsWithTheFilterBarFavouritesAndShare()
    {
        using var host = new HostRun();
        var output = host.Run("set SSOPvPSearchScript.tmpIF Swift Hawk", "call SSOPvPSearchScript.searchProfile", "show PvPProfileStatsPrefabScriptV2",
            "call PvPProfileFilterScript.squadSelected 2", "show PvPProfileStatsPrefabScriptV2", "call PvPProfileFilterScript.platformSelected 1", "show SSOPvPSearchScript",
            "call SSOPvPSearchScript.addFavorite", "call SSOPvPSearchScript.Share");
        Assert.Contains("wins \"<#FFD700>Wins</color>\n40\"", output.Substring(output.IndexOf("$ show PvPProfileStatsPrefabScriptV2")));
        Assert.Contains("top2 \"<#C0C0C0>Top 3</color>\n40\"", After(output, "show PvPProfileStatsPrefabScriptV2"));
        // Squad filter 2 with platform 1 gives no stats for this player, and the log text names
        // both the mode and the platform.
        Assert.Contains("logText \"Swift Hawk has no stats for squads on xb1\"", After(output, "show SSOPvPSearchScript"));
        Assert.Contains("XB color:#7F3899FF", After(output, "show SSOPvPSearchScript"));
        Assert.Contains("> Share: Check out Swift Hawk Fortnite Stats! http://www.statsapp.example/stats/?player=Swift%20Hawk", output);

        // Favourites are stored as a JSON array inside a string value, so its quotes are escaped
        // in the file. The Replace appends "nobody" to that stored array. If the pattern stops
        // matching, nothing changes and the later favourites assertion fails.
        host.Prefs(File.ReadAllText(Path.Combine(host.DataDir, "playerprefs.json")).Replace("Swift Hawk\\\"]", "Swift Hawk\\\",\\\"nobody\\\"]"));
        // Loading "nobody" makes it the current profile, so removeFavorite drops that name and
        // leaves only Swift Hawk in the dropdown.
        var second = host.Run("set SSOPvPSearchScript.tmpIF Swift Hawk", "call SSOPvPSearchScript.searchProfile", "set SSOPvPSearchScript.tmpIF nobody", "call SSOPvPSearchScript.searchProfile", "call SSOPvPSearchScript.removeFavorite", "show SSOPvPSearchScript");
        Assert.Contains("logText \"No Profile found...\"", second);
        Assert.Contains("favDD <*- Favorites -*|Swift Hawk>", After(second, "show"));
        var third = host.Run("set SSOPvPSearchScript.tmpIF Idle Cat", "call SSOPvPSearchScript.searchProfile", "show SSOPvPSearchScript", "set SSOPvPSearchScript.tmpIF", "call SSOPvPSearchScript.searchProfile", "show SSOPvPSearchScript");
        // Cutting at the last "$ set" keeps only the first show, so this checks the Idle Cat
        // search and not the later empty-input one.
        Assert.Contains("logText \"No stats found for profile.\"", After(third.Substring(0, third.LastIndexOf("$ set")), "show"));
        Assert.Contains("logText \"Input Field Empty...\"", After(third, "show"));

        // A new search ends the refresh that a stale profile queued.
        host.Serve("api.stormshield.one/pvp/stats/Old Bear.json", File.ReadAllText(Path.Combine(host.WebDir, "api.stormshield.one/pvp/stats/Swift Hawk.json"))
            .Replace("Swift Hawk", "Old Bear").Replace("\"stale\": false", "\"stale\": true"));
        // The second search starts one second after the stale profile's. The eight-second wait
        // gives the queued refresh time to fire, and the log must still name the newer profile.
        var fourth = host.Run("set SSOPvPSearchScript.tmpIF Old Bear", "call SSOPvPSearchScript.searchProfile", "wait 1", "set SSOPvPSearchScript.tmpIF Night Wolf", "call SSOPvPSearchScript.searchProfile", "wait 8", "show SSOPvPSearchScript");
        Assert.Contains("logText \"Profile Loaded: Night Wolf\"", After(fourth, "show"));
    }

    [Fact]
    public void CompareShowsTheSharedModesSideBySideOrSaysWhoIsMissing()
    {
        using var host = new HostRun();
        // searchProfile False fills only the second player, so the first show must report that
        // player 1 is missing. True then fills player 1, and both players are compared.
        var output = host.Run("set SSOPvPCompareScript.tmpIF2 Night Wolf", "call SSOPvPCompareScript.searchProfile False", "show SSOPvPCompareScript",
            "set SSOPvPCompareScript.tmpIF1 Swift Hawk", "call SSOPvPCompareScript.searchProfile True", "show SSOPvPCompareScript");
        Assert.Contains("logText \"No Player 1 yet...\"", After(output.Substring(0, output.IndexOf("$ set SSOPvPCompareScript.tmpIF1")), "show"));
        var shown = After(output, "show");
        Assert.Contains("logText \"Swift Hawk vs Night Wolf\"", shown);
        Assert.Contains("title \"Lifetime\"\n        user1 \"Swift Hawk\"\n        user2 \"Night Wolf\"", shown);
        Assert.Contains("title \"Squads - PC\"", shown);
        // In each stat row Text1 holds the first player's value and Text2 the second's, here 40
        // against 20 for Top 3.
        Assert.Contains("Text0 \"Top 3\"\n            Text1 \"40\"\n            Text2 \"20\"", shown);
        // Duos is not a mode both players have, so no section with that name may appear.
        Assert.DoesNotContain("Duos", shown);
    }

    [Fact]
    public void LeaderboardRowsOpenThePlayersStatsAndAMissingBoardShowsTheError()
    {
        using var host = new HostRun();
        var output = host.Run("call SSOLeaderboardScript.loadAndShow", "set SSOLeaderboardScript.typeDD 1", "set SSOLeaderboardScript.platformDD 1", "set SSOLeaderboardScript.metricDD 6", "call LeaderboardEntryScript#2.moreClicked");
        // An unsuffixed row name is the first sibling and #n counts on from there. So BoardRow#11
        // is the twelfth row, holding Player 12, and LeaderboardEntryScript#2 is the third entry,
        // which opens Player 3.
        Assert.Contains("+ Canvas/Leaderboard/content/BoardRow#11/userName \"Player 12\"", output);
        // One of the dropdown changes asks for a board the server lacks. The 404 goes to the log
        // text while the title still follows the selections.
        Assert.Contains("~ Canvas/Leaderboard/logText \"ERROR: 404 Not Found | \"", output);
        Assert.Contains("~ Canvas/Leaderboard/lbTitle \"Leaderboard - Duos - PC - K/D Ratio\"", output);
        Assert.Contains("~ Canvas/Leaderboard/content/BoardRow/value \"3.75\"", output);
        Assert.Contains("+ Canvas/PlayerStatsDialog/Body/Stats/userName \"Player 3\"", output);
        Assert.Contains("+ Canvas/PlayerStatsDialog/Body/Stats/top2 \"<#C0C0C0>Top 5</color>\n188\"", output);
    }
}
