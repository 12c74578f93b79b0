/*
 * Builds the support and tactical bonus lists for one hero class and, when a bonus is chosen,
 * finds the subclasses that carry it. init must run first, because it stores the class that both
 * loadHeroWith overloads search. Each bonus entry is given this script, and loadHeroWith sends a
 * match to a single-hero info panel, or sends several matches to a subclass list found in the
 * scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WhiteCat.Tween;

public class BonusListScript : MonoBehaviour {

    public GameObject contentBonus;
    public GameObject prefabBonus;

    public GameObject contentTactical;
    public GameObject prefabTactical;

    public Tweener tweener;

    HeroClass heroClass;

    void clearContent() {
        for (int i = contentBonus.transform.childCount - 1; i >= 0; i--) {
            DestroyImmediate(contentBonus.transform.GetChild(i).gameObject);
        }
        for (int i = contentTactical.transform.childCount - 1; i >= 0; i--) {
            DestroyImmediate(contentTactical.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Matches by bonus name, and subclasses whose bonus name is null are skipped before Equals is
    /// called. No match shows nothing, one match opens its info panel, and more than one opens a
    /// list titled with the bonus name followed by "Heroes".
    /// </summary>
    public void loadHeroWith(HeroSupportBonus supportBonus) {
        List<HeroSubClass> heroList = new List<HeroSubClass>();

        foreach (HeroSubClass hero in heroClass.subClasses) {
            if (hero.supportBonus.name == null) { // skip if the hero has no support bonus
                continue;
            }
            if (hero.supportBonus.name.Equals(supportBonus.name)) {
                heroList.Add(hero);
            }
        }

        if (heroList.Count == 1) {
            FindObjectOfType<SubClassInfoPanelScript>().init(heroList[0]);
        }
        if (heroList.Count > 1) {
            FindObjectOfType<SubClassListScript>().initList(heroList, supportBonus.name + " Heroes");
        }
    }
    public void loadHeroWith(HeroTacticalBonus tacticalBonus) {
        List<HeroSubClass> heroList = new List<HeroSubClass>();

        foreach (HeroSubClass hero in heroClass.subClasses) {
            if (hero.tacticalBonus.name == null) { // skip if the hero has no tactical bonus
                continue;
            }
            if (hero.tacticalBonus.name.Equals(tacticalBonus.name)) {
                heroList.Add(hero);
            }
        }

        if (heroList.Count == 1) {
            FindObjectOfType<SubClassInfoPanelScript>().init(heroList[0]);
        }
        if (heroList.Count > 1) {
            FindObjectOfType<SubClassListScript>().initList(heroList, tacticalBonus.name + " Heroes");
        }
    }

    public void init(HeroClass heroClass) {
        this.heroClass = heroClass;

        List<HeroSupportBonus> supports = heroClass.supports;
        List<HeroTacticalBonus> tacticals = heroClass.tacticals;
        // The support content starts at 250 and grows by each entry's reported height plus 15, so
        // two entries of 80 give 250 + 95 + 95 = 440.
        int height = 250;
        clearContent();

        //Support Bonuses
        for (int i = 0; i < supports.Count; i++) {
            HeroSupportBonus support = supports[i];
            GameObject bonusPrefabObj = Instantiate(prefabBonus);

            height += bonusPrefabObj.GetComponent<SupportBonusInfoScript>().init(support, this) + 15;

            bonusPrefabObj.transform.SetParent(contentBonus.transform, false);
        }

        // A width of 0 leaves the width to the anchors, so only the height follows the summed
        // entries; an anchoredPosition of 0 scrolls back to the top.
        contentBonus.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);
        contentBonus.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        //Tactical Bonuses
        height = 150;
        int supportCount = 0;
        int tacticalCount = 0;
        for (int i = 0; i < tacticals.Count; i++) {
            HeroTacticalBonus tactical = tacticals[i];
            // A tactical bonus with a non-empty heroReq array gets the tactical prefab at a fixed
            // 430 per entry, added to a height that restarts at 150. Any other tactical bonus uses
            // the support-bonus prefab and is sized by its reported height plus 15.
            if (tactical.heroReq != null && tactical.heroReq.Length > 0) {
                GameObject bonusPrefabObj = Instantiate(prefabTactical);
                bonusPrefabObj.GetComponent<TacticalBonusInfoScript>().init(tactical, this);
                bonusPrefabObj.transform.SetParent(contentTactical.transform, false);
                tacticalCount++;
                height += 430;
            } else {
                GameObject bonusPrefabObj = Instantiate(prefabBonus);
                height += bonusPrefabObj.GetComponent<SupportBonusInfoScript>().init(tactical, this) + 15;
                bonusPrefabObj.transform.SetParent(contentTactical.transform, false);
                supportCount++;
            }
        }

        contentTactical.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);
        contentTactical.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        tweener.enabled = true;
    }
}
