using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A group mission paired with its mega alert: mission name and power level, the mission rewards
/// and the alert rewards, each with its icon.
/// </summary>
public class MissionMegaAlertDescPrefabScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI power;
    public TextMeshProUGUI missionRewards;
    public TextMeshProUGUI alertRewards;
    public Image missionIcon;
    public Image missionRewardIcon;
    public Image alertRewardIcon;

    public void init(SSOMegaAlert bundle, bool isGroup)
    {
        title.SetText(bundle.name);
        power.SetText(bundle.power_level.ToString());
        missionRewards.SetText(bundle.missionRewards);
        alertRewards.SetText(bundle.alertRewards);
        missionIcon.sprite = SpriteResolver.ResolveMission(isGroup ? bundle.name + " group" : bundle.name);
        missionRewardIcon.sprite = SpriteResolver.ResolveReward(bundle.missionRewards);
        alertRewardIcon.sprite = SpriteResolver.ResolveReward(bundle.alertRewards);
    }
}
