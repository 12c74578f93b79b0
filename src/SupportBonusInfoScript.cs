/*
 * Shows a hero's support or tactical bonus card and returns the height it chose for the
 * description. The card keeps the bonus and the list it came from. With a list, it uses the first
 * background and a tap reloads that list's hero; without one, it uses the second background and
 * ignores taps.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SupportBonusInfoScript : MonoBehaviour {
    public TextMeshProUGUI title;
    public TextMeshProUGUI text;
    public Image portrait;
    public GameObject tacIcon;
    public GameObject supIcon;

    public GameObject backgroundLevel1;
    public GameObject backgroundLevel2;




    private BonusListScript parent;
    private HeroSupportBonus supportBonus;
    private HeroTacticalBonus tacticalBonus;

    public int init(HeroSupportBonus supportBonus, BonusListScript parent) {
        this.supportBonus = supportBonus;
        this.parent = parent;
        // The two backgrounds are exclusive and depend only on whether a parent list was given.
        backgroundLevel1.SetActive(this.parent != null);
        backgroundLevel2.SetActive(this.parent == null);

        title.SetText(supportBonus.name);
        text.SetText(supportBonus.desc);
        portrait.sprite = SpriteResolver.GetPerkIcon(supportBonus.img);
        // Only the support icon is switched on here; the tactical icon is left as it was.
        supIcon.SetActive(true);
        if (IconRemovalScript.hideIcons) {
            supIcon.GetComponent<Image>().sprite = IconRemovalScript.GetRemovedIcon();
        }

        return adjustSize(supportBonus.desc);
    }

    public int init(HeroTacticalBonus tacticalBonus, BonusListScript parent) {
        this.tacticalBonus = tacticalBonus;
        this.parent = parent;
        backgroundLevel1.SetActive(this.parent != null);
        backgroundLevel2.SetActive(this.parent == null);

        title.SetText(tacticalBonus.name);
        text.SetText(tacticalBonus.desc);
        portrait.sprite = SpriteResolver.GetPerkIcon(tacticalBonus.img);
        tacIcon.SetActive(true);
        if (IconRemovalScript.hideIcons) {
            tacIcon.GetComponent<Image>().sprite = IconRemovalScript.GetRemovedIcon();
        }

        return adjustSize(tacticalBonus.desc);
    }

    /// <summary>
    /// The height steps by description length: under 50 characters gives 200, under 150 gives 300,
    /// under 200 gives 400, and anything longer 500, with the width fixed at 1010. Example: a
    /// 120-character text gives 300.
    /// </summary>
    private int adjustSize(string desc) {

        int count = desc.Length;
        int height = 400;

        if (count < 50) {
            height = 200;
        } else if (count < 150) {
            height = 300;
        } else if (count < 200) {
            height = 400;
        } else {
            height = 500;
        }

        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1010, height);
        return height;


    }

    public void clicked() {
        if (parent == null) {
            return;
        }
        // The tactical init never clears supportBonus, so if one object received both inits, the
        // support bonus is the one sent.
        if (supportBonus != null) {
            parent.loadHeroWith(supportBonus);
        } else {
            parent.loadHeroWith(tacticalBonus);
        }
    }
}
