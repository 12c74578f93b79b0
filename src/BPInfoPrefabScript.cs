using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

/// <summary>
/// One battle pass section row: its name and how many of its challenges are done and rewards won.
/// Its buttons open the section's guide image and its tracking list.
/// </summary>
public class BPInfoPrefabScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI progressText;
    public TextMeshProUGUI rewardText;

    private BPSection section;
    private PvPBPChallengeScript parent;
    private int season;
    private BPCheckListPanel checkListPanel;
    private BPSectionStats stats;

    public void init(BPSection section, PvPBPChallengeScript parent, int season, BPCheckListPanel checkListPanel)
    {
        this.section = section;
        this.parent = parent;
        this.season = season;
        this.checkListPanel = checkListPanel;
        title.SetText(section.name);
        recount();
    }

    public BPSectionStats getStats()
    {
        return stats;
    }

    public BPSection getSection()
    {
        return section;
    }

    public int getSeason()
    {
        return season;
    }

    /// <summary>
    /// Called when a challenge of this section is checked or unchecked.
    /// </summary>
    public void updateStats()
    {
        recount();
        parent.statsUpdated();
    }

    public void showGuide()
    {
        parent.showImage(section);
    }

    public void showTracking()
    {
        checkListPanel.show(section, season, this);
    }

    /// <summary>
    /// A challenge's reward counts by the number in its text, e.g. "5 tiers" counts 5; a reward
    /// without a number counts 0.
    /// </summary>
    private void recount()
    {
        stats = new BPSectionStats();
        for (int i = 0; i < section.challenges.Count; i++)
        {
            Match m = Regex.Match(section.challenges[i].reward, "[0-9]+");
            int reward = m.Success ? int.Parse(m.Value) : 0;
            stats.totalCount++;
            stats.totalRewards += reward;
            if (BPCheckUtil.IsDone(season, section.name, i))
            {
                stats.countDone++;
                stats.countRewards += reward;
            }
        }
        progressText.SetText(stats.countDone + "/" + stats.totalCount);
        rewardText.SetText(stats.countRewards + "/" + stats.totalRewards);
    }
}
