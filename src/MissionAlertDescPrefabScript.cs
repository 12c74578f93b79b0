using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mission alert row: mission name, power level and rewards, with the mission's and the
/// reward's icons.
/// </summary>
public class MissionAlertDescPrefabScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI power;
    public TextMeshProUGUI rewards;
    public Image missionIcon;
    public Image rewardIcon;

    /// <summary>
    /// Group missions use the group variant of the mission icon, which ResolveMission picks by the
    /// word "group" in the name.
    /// </summary>
    public void init(SSOAlert alert, bool isGroup)
    {
        title.SetText(alert.name);
        power.SetText(alert.power_level.ToString());
        rewards.SetText(alert.rewards);
        missionIcon.sprite = SpriteResolver.ResolveMission(isGroup ? alert.name + " group" : alert.name);
        rewardIcon.sprite = SpriteResolver.ResolveReward(alert.rewards);
    }
}
