using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Totals of done challenges and won rewards over all sections of the season. A tap lists the
/// challenges that remain.
/// </summary>
public class BPSummaryScript : MonoBehaviour
{
    public TextMeshProUGUI progressText;
    public TextMeshProUGUI rewardText;
    public BPCheckListPanel checkListPanel;

    private List<BPInfoPrefabScript> sections = new List<BPInfoPrefabScript>();

    public void SetSections(List<BPInfoPrefabScript> sections)
    {
        this.sections = sections;
    }

    public void updateStats()
    {
        int done = 0, total = 0, rewards = 0, totalRewards = 0;
        foreach (BPInfoPrefabScript section in sections)
        {
            BPSectionStats stats = section.getStats();
            done += stats.countDone;
            total += stats.totalCount;
            rewards += stats.countRewards;
            totalRewards += stats.totalRewards;
        }
        progressText.SetText("Challenges: " + done + "/" + total);
        rewardText.SetText("Rewards: " + rewards + "/" + totalRewards);
    }

    public void clicked()
    {
        checkListPanel.show(sections);
    }
}
