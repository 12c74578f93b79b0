/*
 * Shows one battle pass challenge with its reward and a done toggle, whose state is stored through
 * BPCheckUtil by season, section and index. init must run first to set that key. Each later toggle
 * writes the new state and refreshes the owning info panel's stats. When autoRemove is set, it
 * also hides the row after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BPChallengeCheckPrefabScript : MonoBehaviour
{

    public TextMeshProUGUI description;
    public TextMeshProUGUI rewardText;
    public Toggle doneToggle;
    public Image icon;
    private int season;
    private string section;
    private int challengeIndex;
    private BPInfoPrefabScript infoScript;
    private bool autoRemove;

    public void checkToggled(bool toggled)
    {
        Debug.Log("BP Challenge Toggled: " + toggled);
        BPCheckUtil.SetDone(season, section, challengeIndex, toggled);
        if (infoScript != null)
        {
            infoScript.updateStats();
        }
        if (autoRemove)
        {
            StartCoroutine(DelayedRemove());
        }
    }

    private IEnumerator DelayedRemove()
    {
        yield return new WaitForSeconds(3);
        // The row is hidden only if it is still checked after the three seconds, so unchecking it
        // within that time keeps it visible.
        if (doneToggle.isOn)
        {
            this.gameObject.SetActive(false);
        }
    }

    internal void init(BPChallenge challenge, BPInfoPrefabScript infoScript, int season, string section, int challengeIndex, bool autoRemove = false)
    {
        this.section = section;
        this.season = season;
        this.challengeIndex = challengeIndex;
        this.autoRemove = autoRemove;

        description.SetText(challenge.description);

        // A reward such as "5 tiers" is shown as the number "5". Any other reward is shown as an
        // icon instead of text; the icon is hidden when the reward has fewer than two characters,
        // and it is moved 50 units to the right.
        if( challenge.reward.Contains("tiers"))
        {
            rewardText.SetText(challenge.reward.Replace(" tiers", string.Empty));
            if (IconRemovalScript.hideIcons)
            {
                icon.sprite = IconRemovalScript.GetRemovedIcon();
            }
        } else
        {
            rewardText.gameObject.SetActive(false);
            if (  challenge.reward.Length < 2)
            {
                icon.gameObject.SetActive(false);
            }
            icon.sprite = SpriteResolver.GetBPItem(challenge.reward);
            RectTransform trans = icon.transform.GetComponent<RectTransform>();
            Vector3 oriVector = trans.localPosition;
            trans.localPosition = new Vector3(oriVector.x + 50, oriVector.y, oriVector.z);
        }

        // infoScript is still null at this point, so if setting isOn raises checkToggled, no stats
        // refresh runs for it.
        doneToggle.isOn = BPCheckUtil.IsDone(season, section, challengeIndex);
        this.infoScript = infoScript;
    }
}
