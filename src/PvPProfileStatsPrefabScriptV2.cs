/*
 * Fills a stats card with three colored placement counters and a six-row table, from lifetime
 * totals, a single mode or a leaderboard entry. Each loader writes the counters, builds the table
 * once through setupRows, then writes six rows in a fixed order. showLBData records neither kind
 * nor platform, so applyFilter compares against whatever an earlier load left there, or against
 * the empty-string defaults. With the defaults, any specific squad or platform label hides the
 * card.
 */
using TMPro;
using UnityEngine;
using WhiteCat.Tween;

/// <summary>
/// Same card as PvPProfileStatsPrefabScript without the name and icons. Each load stores the raw
/// kind and the platform that applyFilter compares against, as that card does.
/// </summary>
public class PvPProfileStatsPrefabScriptV2 : MonoBehaviour {
    public TextMeshProUGUI wins;
    public TextMeshProUGUI top2;
    public TextMeshProUGUI top3;

    /// <summary>
    /// Each value is inserted after "&lt;#" to form a TextMeshPro color tag, so it is given without
    /// the '#'.
    /// </summary>
    public string colorStrWin;
    public string colorStrTop3;
    public string colorStrTop6;

    public GameObject row;
    public GameObject baseLayout;


    private bool rowsDone;
    /// <summary>
    /// There is one slot for each of the six stat rows that every loader writes.
    /// </summary>
    private GameObject[] rows = new GameObject[6];
    private string platform = string.Empty;
    private string kind = string.Empty;

    /// <summary>
    /// Creates the table once: the template row becomes rows[0], and five clones are parented under
    /// baseLayout without keeping their world position. The rowsDone flag makes later loads reuse
    /// these rows instead of adding more.
    /// </summary>
    private void setupRows() {
        if (rowsDone) {
            return;
        }
        rows[0] = row;
        for (int r = 0; r < rows.Length - 1; r++) {
            GameObject newRow = Instantiate(row);
            newRow.transform.SetParent(baseLayout.transform, false);
            rows[r + 1] = newRow;
        }
        rowsDone = true;
    }

    internal void load(SSOLifetimePvPStats lifetime) {
        // A missing platform becomes an empty string, so applyFilter can call Equals on it; an
        // empty platform fails every specific platform filter.
        platform = lifetime.platform ?? string.Empty;
        kind = "lifetime";

        wins.SetText("<#" + colorStrWin + ">Wins</color>\n" + lifetime.wins);
        // Shows the solo, duos and squads thresholds of getTop2 and getTop3 together instead of
        // one mode's value.
        top2.SetText("<#" + colorStrTop3 + ">Top 10/5/3</color>\n" + lifetime.second_place);
        top3.SetText("<#" + colorStrTop6 + ">Top 25/12/6</color>\n" + lifetime.third_place);

        setupRows();
        int index = 0;
        // Indexes run from 0 to 5 and must stay within the six slots.
        setValue(index++, "Score", lifetime.score);
        setValue(index++, "Matches Played", lifetime.matches_played);
        setValue(index++, "Win Percentage", lifetime.win_percentage + "%");
        setValue(index++, "Kills", lifetime.kills);
        setValue(index++, "Kills/Match", lifetime.kills_per_match);
        setValue(index++, "K/D Ratio", lifetime.kd_ratio);
    }

    private void setValue(int rowIndex, string statName, double value) {
        // Formats the number with its default ToString, then reuses the string overload.
        setValue(rowIndex, statName, value + string.Empty);
    }

    private void setValue(int rowIndex, string statName, string value) {
        // Relies on each row's first child holding the label text and its second child the value
        // text.
        rows[rowIndex].transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(statName);
        rows[rowIndex].transform.GetChild(1).GetComponent<TextMeshProUGUI>().SetText(value);
    }

    internal void showLBData(SSOALeaderboardEntry stats) {
        string user = stats.username;
        string kind = stats.kind.Substring(0, 1).ToUpper() + stats.kind.Substring(1);

        // The thresholds come from the raw, lowercase kind.
        int top2num = getTop2(stats.kind);
        int top3num = getTop3(stats.kind);

        wins.SetText("<#" + colorStrWin + ">Wins</color>\n" + stats.wins);
        top2.SetText("<#" + colorStrTop3 + ">Top " + top2num + "</color>\n" + stats.second_place);
        top3.SetText("<#" + colorStrTop6 + ">Top " + top3num + "</color>\n" + stats.third_place);

        setupRows();
        int index = 0;
        setValue(index++, "Score", stats.score);
        setValue(index++, "Matches Played", stats.matches_played);
        setValue(index++, "Win Percentage", stats.win_percentage + "%");
        setValue(index++, "Kills", stats.kills);
        setValue(index++, "Kills/Match", stats.kills_per_match);
        setValue(index++, "K/D Ratio", stats.kd_ratio);

        // Turns on the Tweener two levels up, so the card's grandparent needs that component.
        transform.parent.parent.GetComponent<Tweener>().enabled = true;

    }

    internal void load(SSOPvPStats stats) {
        // The formatted kind is unused here. The raw stats.kind feeds the thresholds and the filter.
        string kind = stats.kind.Substring(0, 1).ToUpper() + stats.kind.Substring(1);
        kind = kind.Replace("_", " ");
        this.kind = stats.kind;
        platform = stats.platform ?? string.Empty;

        int top2num = getTop2(stats.kind);
        int top3num = getTop3(stats.kind);

        wins.SetText("<#" + colorStrWin + ">Wins</color>\n" + stats.wins);
        top2.SetText("<#" + colorStrTop3 + ">Top " + top2num + "</color>\n" + stats.second_place);
        top3.SetText("<#" + colorStrTop6 + ">Top " + top3num + "</color>\n" + stats.third_place);

        setupRows();
        int index = 0;
        setValue(index++, "Score", stats.score);
        setValue(index++, "Matches Played", stats.matches_played);
        setValue(index++, "Win Percentage", stats.win_percentage + "%");
        setValue(index++, "Kills", stats.kills);
        setValue(index++, "Kills/Match", stats.kills_per_match);
        setValue(index++, "K/D Ratio", stats.kd_ratio);
    }

    /// <summary>
    /// Chooses the second counter's threshold by the first substring that matches: solo gives 10,
    /// duos 5, squads 3, and anything else 10. Example: a kind containing both "solo" and "squads"
    /// gives 10, because solo is tested first.
    /// </summary>
    private int getTop2(string kind) {
        if (kind.Contains("solo")) {
            return 10;
        } else if (kind.Contains("duos")) {
            return 5;
        } else if (kind.Contains("squads")) {
            return 3;
        } else {
            return 10;
        }
    }

    /// <summary>
    /// Chooses the third counter's threshold in the same order: solo gives 25, duos 12, squads 6,
    /// and anything else 25.
    /// </summary>
    private int getTop3(string kind) {
        if (kind.Contains("solo")) {
            return 25;
        } else if (kind.Contains("duos")) {
            return 12;
        } else if (kind.Contains("squads")) {
            return 6;
        } else {
            return 25;
        }
    }

    /// <summary>
    /// The lifetime card has the kind "lifetime", so a specific squad filter hides it.
    /// </summary>
    internal void applyFilter(string squad, string platform) {
        // In the squad test, the lowercased label must be a substring of the stored kind, so
        // "Duos" matches a kind containing "duos". In the platform test, the lowercased label must
        // equal the stored platform exactly. If either test fails the card is hidden, and "Any
        // Squad" and "Any Platform" skip their own test.
        Debug.Log("Applying Filter for: " + kind + " | " + this.platform);
        bool isShown = true;
        if (!squad.Equals("Any Squad")) {
            Debug.Log("Applying Squad Filter");
            if (!kind.Contains(squad.ToLower())) {
                isShown = false;
            }
        }

        if (!platform.Equals("Any Platform")) {
            Debug.Log("Applying Platform Filter");
            if (!this.platform.Equals(platform.ToLower())) {
                isShown = false;
            }
        }

        Debug.Log("Will Show: " + isShown);
        // Deactivating the GameObject hides the card, and a later call that passes shows it again.
        gameObject.SetActive(isShown);

    }
}
