/*
 * Fills a scrolling list with one panel per hero perk under a given title, sizes the content to
 * fit, and plays the panel's tween. Each panel's init returns its own height, and these are summed
 * so the scroll area matches the stacked panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WhiteCat.Tween;

public class AbilitiesListScript : MonoBehaviour {

    public GameObject content;
    public GameObject abilityPrefab;
    public TextMeshProUGUI title;
    public Tweener tweener;
    HeroInfoPanelScript parentScript;

    public void initList(List<HeroPerk> perks, String titleText, HeroInfoPanelScript heroInfoPanelScript) {
        this.parentScript = heroInfoPanelScript;
        clearContent();

        title.SetText(titleText);

        // Starts at 60 for padding, and each panel adds its reported height plus 25 for spacing,
        // so two panels of 100 give 60 + 125 + 125 = 310.
        int height = 60;
        for (int i = 0; i < perks.Count; i++) {
            HeroPerk perk = perks[i];
            GameObject abilityPanel = Instantiate(abilityPrefab);
            height += abilityPanel.GetComponent<AbilityInfoScript>().init(perk, parentScript) + 25;

            abilityPanel.transform.SetParent(content.transform, false);
        }

        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        tweener.enabled = true;
    }

    void clearContent() {
        for (int i = content.transform.childCount - 1; i >= 0; i--) {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }
}
