/*
 * Shows a tactical bonus card with its title, description, optional hero requirement and perk
 * icon; when it has a parent list, a tap loads that list's hero with this bonus.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TacticalBonusInfoScript : MonoBehaviour {
    public TextMeshProUGUI title;
    public TextMeshProUGUI text;
    public TextMeshProUGUI req;
    public Image portrait;
    public GameObject backgroundLevel1;
    public GameObject backgroundLevel2;

    public GameObject tacIcon;

    private HeroTacticalBonus tacticalBonus;
    private BonusListScript parent;


    public void init(HeroTacticalBonus tacticalBonus, BonusListScript parent) {
        this.tacticalBonus = tacticalBonus;
        this.parent = parent;

        // The first background is used with a parent and the second without one.
        backgroundLevel1.SetActive(this.parent != null);
        backgroundLevel2.SetActive(this.parent == null);

        title.SetText(tacticalBonus.name);
        text.SetText(tacticalBonus.desc);
        // The requirement line is written only when heroReq is not empty; otherwise req keeps
        // whatever text it had.
        if (tacticalBonus.heroReq != null && tacticalBonus.heroReq.Length > 0) {
            string ability = "<b>Requires " + tacticalBonus.heroReq + " with " + tacticalBonus.linkedAbility + "</b>";
            req.SetText(ability);
        }

        if (IconRemovalScript.hideIcons) {
            tacIcon.GetComponent<Image>().sprite = IconRemovalScript.GetRemovedIcon();
        }

        portrait.sprite = SpriteResolver.GetPerkIcon(tacticalBonus.img);
    }

    public void clicked() {
        if (parent == null) {
            return;
        }
        parent.loadHeroWith(tacticalBonus);
    }

}
