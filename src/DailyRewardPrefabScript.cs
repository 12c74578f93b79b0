using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One daily login reward: the day, the reward and its icon. Rows are reused across pages.
/// </summary>
public class DailyRewardPrefabScript : MonoBehaviour
{
    public TextMeshProUGUI day;
    public TextMeshProUGUI reward;
    public Image icon;

    public void loadInfo(DailyReward dailyReward)
    {
        day.SetText("Day " + dailyReward.day);
        reward.SetText(dailyReward.reward);
        icon.sprite = SpriteResolver.ResolveReward(dailyReward.reward);
    }
}
