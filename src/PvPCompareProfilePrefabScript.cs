/*
 * Fills a side-by-side comparison of two players' stats. Each load overload turns both players'
 * numbers into nine strings in a fixed order, picks the title and two placement labels, then calls
 * show. show writes the names and values into nine rows, which it builds on the first call and
 * reuses on every later load.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Two players' stats for one mode and platform side by side. Each stat row has the name as child
/// 0, player 1's value as child 1 and player 2's as child 2; rows are cloned from the first.
/// </summary>
public class PvPCompareProfilePrefabScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI user1;
    public TextMeshProUGUI user2;
    public GameObject row;
    public GameObject baseLayout;

    /// <summary>
    /// One slot per stat, filled in the same order as the names array and the values arrays.
    /// </summary>
    private GameObject[] rows = new GameObject[9];
    private bool rowsDone;

    internal void load(SSOLifetimePvPStats s1, string name1, SSOLifetimePvPStats s2, string name2)
    {
        title.SetText("Lifetime");
        // Lifetime stats get fixed labels naming all three modes' placements at once.
        show(name1, name2, "Top 10/5/3", "Top 25/12/6",
            values(s1.wins, s1.second_place, s1.third_place, s1.score, s1.matches_played, s1.win_percentage, s1.kills, s1.kills_per_match, s1.kd_ratio),
            values(s2.wins, s2.second_place, s2.third_place, s2.score, s2.matches_played, s2.win_percentage, s2.kills, s2.kills_per_match, s2.kd_ratio));
    }

    /// <summary>
    /// The placement labels follow the mode, as on the stats card: solo 10 and 25, duos 5 and 12,
    /// squads 3 and 6.
    /// </summary>
    internal void load(SSOPvPStats s1, string name1, SSOPvPStats s2, string name2)
    {
        // Capitalises the first letter and turns underscores into spaces, e.g. "ab_cd" becomes "Ab
        // cd". Only player 1's kind and platform are used for the title and labels.
        string kind = s1.kind.Substring(0, 1).ToUpper() + s1.kind.Substring(1).Replace("_", " ");
        title.SetText(kind + " - " + s1.platform.ToUpper());
        // Squads is tested before duos in the label choice, so a kind containing both gets 3 and
        // 6. A kind with neither word gets 10 and 25.
        bool duos = s1.kind.Contains("duos");
        bool squads = s1.kind.Contains("squads");
        show(name1, name2, "Top " + (squads ? 3 : duos ? 5 : 10), "Top " + (squads ? 6 : duos ? 12 : 25),
            values(s1.wins, s1.second_place, s1.third_place, s1.score, s1.matches_played, s1.win_percentage, s1.kills, s1.kills_per_match, s1.kd_ratio),
            values(s2.wins, s2.second_place, s2.third_place, s2.score, s2.matches_played, s2.win_percentage, s2.kills, s2.kills_per_match, s2.kd_ratio));
    }

    private string[] values(int wins, int second, int third, int score, int matches, double winPercentage, int kills, double killsPerMatch, double kd)
    {
        // Plain string concatenation, so doubles print in their default format. Only the win
        // percentage gets a "%" suffix.
        return new string[] { wins + "", second + "", third + "", score + "", matches + "", winPercentage + "%", kills + "", killsPerMatch + "", kd + "" };
    }

    private void show(string name1, string name2, string top2, string top3, string[] v1, string[] v2)
    {
        user1.SetText(name1);
        user2.SetText(name2);
        string[] names = { "Wins", top2, top3, "Score", "Matches Played", "Win Percentage", "Kills", "Kills/Match", "K/D Ratio" };
        // On the first call the template row becomes rows[0] and eight clones go under baseLayout.
        // Later calls only rewrite the texts.
        if (!rowsDone)
        {
            rows[0] = row;
            for (int r = 1; r < rows.Length; r++)
            {
                rows[r] = Instantiate(row);
                rows[r].transform.SetParent(baseLayout.transform, false);
            }
            rowsDone = true;
        }
        // Assumes names, v1 and v2 each hold nine entries, one per row.
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(names[i]);
            rows[i].transform.GetChild(1).GetComponent<TextMeshProUGUI>().SetText(v1[i]);
            rows[i].transform.GetChild(2).GetComponent<TextMeshProUGUI>().SetText(v2[i]);
        }
    }
}
