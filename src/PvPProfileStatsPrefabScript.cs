/*
 * Fills a player stats card with a header line, platform and mode icons, three colored placement
 * counters and a six-row table of numbers. The three loaders handle lifetime totals, a single mode
 * and a leaderboard entry, and they share one shape. Each sets the header, calls setIcons, writes
 * the counters with rich-text color tags, then calls setupRows and makes six setValue calls in a
 * fixed order. setIcons also stores the platform and kind that applyFilter reads later, so a card
 * must be loaded before it is filtered.
 */
using TMPro;
using UnityEngine;
using WhiteCat.Tween;

public class PvPProfileStatsPrefabScript : MonoBehaviour {
    public TextMeshProUGUI userName;
    public GameObject iconWin;
    public GameObject iconXB;
    public GameObject iconPS;
    public GameObject iconInf;
    public GameObject iconSolo;
    public GameObject iconDuo;
    public GameObject iconSquad;
    public GameObject iconAnySquad;

    public GameObject iconLifetime;
    public GameObject iconWeek;

    public TextMeshProUGUI wins;
    public TextMeshProUGUI top2;
    public TextMeshProUGUI top3;

    /// <summary>
    /// Color values are inserted after "&lt;#" to form a TextMeshPro color tag, so they are given
    /// without the '#'; for example, ff0000 becomes &lt;#ff0000&gt;.
    /// </summary>
    public string colorStrWin;
    public string colorStrTop3;
    public string colorStrTop6;

    /// <summary>
    /// The template row already sits in the layout; it becomes rows[0] and is cloned for the other
    /// five.
    /// </summary>
    public GameObject row;
    public GameObject baseLayout;


    private bool rowsDone;
    /// <summary>
    /// There are six slots, one for each stat that every loader writes; an index above 5 in
    /// setValue would throw.
    /// </summary>
    private GameObject[] rows = new GameObject[6];
    /// <summary>
    /// Only setIcons sets these, and applyFilter reads them; while they are still empty, any
    /// specific squad or platform filter hides the card.
    /// </summary>
    private string platform = string.Empty;
    private string kind = string.Empty;

    /// <summary>
    /// Builds the table once. rows[0] reuses the template and the loop adds rows.Length - 1 = 5
    /// clones, parented without keeping world position so they take the layout's local space. The
    /// rowsDone flag stops later loads from cloning again, so reloading a card rewrites the same
    /// six rows.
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

    internal void load(SSOLifetimePvPStats lifetime, string user) {
        userName.SetText(user + " - Lifetime");

        // The fixed kind "lifetime" lights the any-squad icon and is the text that applyFilter
        // later matches.
        setIcons(lifetime.platform ?? string.Empty, "lifetime");

        wins.SetText("<#" + colorStrWin + ">Wins</color>\n" + lifetime.wins);
        // These labels list the solo, duos and squads thresholds of getTop2 and getTop3 side by
        // side, instead of picking one mode's value as the other loaders do.
        top2.SetText("<#" + colorStrTop3 + ">Top 10/5/3</color>\n" + lifetime.second_place);
        top3.SetText("<#" + colorStrTop6 + ">Top 25/12/6</color>\n" + lifetime.third_place);

        setupRows();
        int index = 0;
        // The call order fixes which row shows which stat, with index running from 0 to 5.
        setValue(index++, "Score", lifetime.score);
        setValue(index++, "Matches Played", lifetime.matches_played);
        // Concatenating the percent sign makes a string, so this call goes to the string overload.
        setValue(index++, "Win Percentage", lifetime.win_percentage + "%");
        setValue(index++, "Kills", lifetime.kills);
        setValue(index++, "Kills/Match", lifetime.kills_per_match);
        setValue(index++, "K/D Ratio", lifetime.kd_ratio);
    }

    /// <summary>
    /// Converts the number to text with its default formatting, then writes it through the string
    /// overload.
    /// </summary>
    private void setValue(int rowIndex, string statName, double value) {
        setValue(rowIndex, statName, value + string.Empty);
    }

    private void setValue(int rowIndex, string statName, string value) {
        // Each row needs a TextMeshProUGUI label as child 0 and a TextMeshProUGUI value as child
        // 1.
        rows[rowIndex].transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(statName);
        rows[rowIndex].transform.GetChild(1).GetComponent<TextMeshProUGUI>().SetText(value);
    }

    internal void showLBData(SSOALeaderboardEntry stats) {
        string user = stats.username;
        string kind = stats.kind.Substring(0, 1).ToUpper() + stats.kind.Substring(1);

        userName.SetText(user);

        // The entry's own kind sets the mode icons and what the squad filter matches.
        setIcons(stats.platform ?? string.Empty, stats.kind);

        // The thresholds are taken from the raw kind, not from the capitalized local.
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

        // Enables the Tweener on the card's grandparent, so the card has to sit two levels below
        // an object that has that component.
        transform.parent.parent.GetComponent<Tweener>().enabled = true;

    }

    internal void load(SSOPvPStats stats, string user) {
        // Capitalizes the first letter and turns underscores into spaces for the header; for
        // example, a kind "x_y" becomes "X y". An empty kind makes Substring throw.
        string kind = stats.kind.Substring(0, 1).ToUpper() + stats.kind.Substring(1);
        kind = kind.Replace("_", " ");
        userName.SetText(user + " - " + kind);

        setIcons(stats.platform ?? string.Empty, stats.kind);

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
    /// Chooses the second counter's threshold by substring tests in the order solo, duos, squads.
    /// Example: a kind that contains "squads" but neither "solo" nor "duos" gives 3, and an
    /// unmatched kind falls back to the solo value of 10.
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
    /// Uses the same order and fallback for the third counter: solo gives 25, duos 12, squads 6,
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
    /// Stores the platform and kind for applyFilter. It then shows one platform icon for an exact
    /// "pc", "ps4" or "xb1", and iconInf when none of those match, which includes an empty
    /// platform.
    /// </summary>
    private void setIcons(string p, string kind) {
        platform = p;
        this.kind = kind;
        iconWin.SetActive(p.Equals("pc"));
        iconPS.SetActive(p.Equals("ps4"));
        iconXB.SetActive(p.Equals("xb1"));
        // This reads the activeSelf values set just above, so it must stay after the three
        // platform calls.
        iconInf.SetActive(!iconWin.activeSelf && !iconPS.activeSelf && !iconXB.activeSelf);

        // Mode icons use substring tests on the singular words, so a kind that contains more than
        // one of them lights several icons at once.
        iconSolo.SetActive(kind.Contains("solo"));
        iconDuo.SetActive(kind.Contains("duo"));
        iconSquad.SetActive(kind.Contains("squad"));
        // Exact matches only: the lifetime card and a kind of exactly "weekly" get the any-squad
        // icon, while iconWeek lights for any kind that contains "weekly".
        iconAnySquad.SetActive(kind.Equals("lifetime") || kind.Equals("weekly"));
        iconWeek.SetActive(kind.Contains("weekly"));
    }

    /// <summary>
    /// Both filters must pass for the card to show. The squad label is lowercased and must appear
    /// inside the stored kind, so "Solo" matches a kind containing "solo". The platform label is
    /// lowercased and must equal the stored platform exactly, so "PC" needs "pc". "Any Squad" and
    /// "Any Platform" skip their own test.
    /// </summary>
    internal void applyFilter(string squad, string platform) {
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
        // A failing filter deactivates this GameObject, and a later call whose labels pass
        // activates it again.
        gameObject.SetActive(isShown);

    }
}
