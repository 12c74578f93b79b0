using TMPro;
using UnityEngine;

/// <summary>
/// One leaderboard row: rank, player name and the chosen metric's value. Its "..." button opens
/// the player's full stats in the shared stats dialog.
/// </summary>
public class LeaderboardEntryScript : MonoBehaviour
{
    public TextMeshProUGUI rank;
    public TextMeshProUGUI userName;
    public TextMeshProUGUI value;

    private PvPProfileStatsPrefabScript statsScript;
    private SSOALeaderboardEntry entry;

    public void setScript(PvPProfileStatsPrefabScript statsScript)
    {
        this.statsScript = statsScript;
    }

    public void init(SSOALeaderboardEntry entry, int rank, string value)
    {
        this.entry = entry;
        this.rank.SetText(rank.ToString());
        userName.SetText(entry.username);
        this.value.SetText(value);
    }

    public void moreClicked()
    {
        statsScript.showLBData(entry);
    }
}
