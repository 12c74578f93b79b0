/*
 * Fills a hero subclass panel with its name, description, portrait, a status bar, its bonuses and
 * its perks. init clears the previous rows before adding new ones, then sizes the content and
 * scrolls it back to the top, so the panel can be reused for another subclass. addBonus and
 * addPerks each add up the heights returned by the row scripts to size their own section.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SubClassInfoPanelScript : MonoBehaviour
{

    public TextMeshProUGUI title;
    public TextMeshProUGUI desc;
    public Image portrait;
    public WhiteCat.Tween.Tweener tweener;
    public GameObject perkInfoPrefab;
    public GameObject contentPerks;
    public GameObject basePanelPerks;
    public GameObject supportBonusPrefab;
    public GameObject tacticalBonusPrefab;
    public GameObject contentBonus;
    public GameObject basePanelBonus;
    public CBStatusBarScript cbBarScript;
    public GameObject baseContent;

    private HeroSubClass subClass;

    public void init(HeroSubClass subClass)
    {
        this.subClass = subClass;
        title.SetText(subClass.GetPresentingName());
        // A non-empty special source is appended on its own line in a different font.
        if (subClass.specialSource != null && subClass.specialSource.Length > 0)
        {
            desc.SetText(subClass.desc + "\n<font=\"Burbank Big Regular Black SDF\">" + subClass.specialSource + "</font>");
        } else
        {
            desc.SetText(subClass.desc);
        }
        portrait.sprite = SpriteResolver.GetHeroIcon(subClass.img);
        cbBarScript.loadValues(subClass);
        clearContent();
        addBonus();
        addPerks();
        // The layout is rebuilt at once so the new sizes apply before the content is moved to
        // position zero.
        SizeHelper.AdjustHeight(baseContent);
        LayoutRebuilder.ForceRebuildLayoutImmediate(baseContent.GetComponent<RectTransform>());
        baseContent.GetComponent<RectTransform>().localPosition = new Vector3(0, 0);
        tweener.enabled = true;
    }

    private void addBonus()
    {
        // Starts at 125 and adds each support-style row's returned height plus 10. A tactical
        // bonus with a hero requirement uses its own prefab at a fixed 410; otherwise it is shown
        // with the support prefab.
        int totalHeight = 125;
        // A bonus whose name is null is treated as absent and gets no row.
        if (subClass.supportBonus.name != null)
        {
            GameObject bonusPrefab = Instantiate(supportBonusPrefab);
            totalHeight += bonusPrefab.GetComponent<SupportBonusInfoScript>().init(subClass.supportBonus, null) + 10;
            bonusPrefab.transform.SetParent(contentBonus.transform, false);
        }

        if ( subClass.tacticalBonus.name != null)
        {
            if (subClass.tacticalBonus.heroReq != null && subClass.tacticalBonus.heroReq.Length > 0)
            {
                GameObject bonusPrefab = Instantiate(tacticalBonusPrefab);
                bonusPrefab.GetComponent<TacticalBonusInfoScript>().init(subClass.tacticalBonus, null);
                bonusPrefab.transform.SetParent(contentBonus.transform, false);
                totalHeight += 410;
            } else
            {
                GameObject bonusPrefab = Instantiate(supportBonusPrefab);
                totalHeight += bonusPrefab.GetComponent<SupportBonusInfoScript>().init(subClass.tacticalBonus, null) + 10;
                bonusPrefab.transform.SetParent(contentBonus.transform, false);
            }
        }
        basePanelBonus.GetComponent<RectTransform>().sizeDelta = new Vector2(1050, totalHeight);
    }

    private void addPerks()
    {
        List<HeroPerkInfo> listPerks = subClass.subPerks;
        // Starts at 130 and adds each row's height plus 15. For example, rows of 100 and 150 give
        // 130 + 115 + 165 = 410.
        int totalHeight = 130;
        for (int i=0; i< listPerks.Count; i++ )
        {
            HeroPerkInfo perk = listPerks[i];
            GameObject perkPrefab = Instantiate(perkInfoPrefab);
            totalHeight += perkPrefab.GetComponent<PerkInfoRowScript>().init(perk);
            perkPrefab.transform.SetParent(contentPerks.transform, false);
            totalHeight += 15;
        }
        basePanelPerks.GetComponent<RectTransform>().sizeDelta = new Vector2(1050, totalHeight);
    }

    private void clearContent()
    {
        int childCount = contentPerks.transform.childCount;
        int bonusChildCount = contentBonus.transform.childCount;

        // Children are destroyed from the last index down, and immediately, so each index stays
        // valid and the old rows are gone before new rows are added and the layout is measured.
        for (int i = childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(contentPerks.transform.GetChild(i).gameObject);
        }
        for (int i = bonusChildCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(contentBonus.transform.GetChild(i).gameObject);
        }
    }
}
