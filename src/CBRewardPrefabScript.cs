using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One collection book level reward: the level, the reward and its type's icon. Rows are reused
/// across pages, so every call sets all three.
/// </summary>
public class CBRewardPrefabScript : MonoBehaviour
{
    public TextMeshProUGUI level;
    public TextMeshProUGUI reward;
    public Image icon;

    public void loadInfo(CBReward cbReward)
    {
        level.SetText("Level " + cbReward.level);
        reward.SetText(cbReward.reward);
        icon.sprite = SpriteResolver.ResolveReward(cbReward.rewardType + " " + cbReward.reward);
    }
}
