/*
 * Compares two melee weapons side by side: their names, rarity colours, crafting ingredients, and
 * rows of stats with the difference between them. loadWeapon1 and loadWeapon2 each store a weapon
 * and refresh the display, and nothing is drawn until both are set. A percentage offense bonus
 * typed into an input field scales the damage figures. It is saved to PlayerPrefs on every change
 * and put back into the field on Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Linq;
using System.Globalization;

public class MeleeWeaponComparisonScript : MonoBehaviour {

    public TextMeshProUGUI w1Name;
    public Image w1rarityBG;

    public TextMeshProUGUI w2Name;
    public Image w2rarityBG;

    public GameObject[] w1Ings; // Objects each with childs: [0] Text, [1] Image
    public GameObject[] w2Ings; // Objects each with childs: [0] Text, [1] Image

    public GameObject statDmg;
    public GameObject statAttackSpeed;
    public GameObject statCritChance;
    public GameObject statCritDamage;
    public GameObject statDurability;
    public GameObject statImpact;
    public GameObject statGameDps;
    public GameObject statAvgDmgPerHit;
    public GameObject statAvgDPS;

    /// <summary>
    /// Text component nested two levels below its TMP_InputField; Start reaches the field through
    /// parent.parent.
    /// </summary>
    public TextMeshProUGUI offenseInput;

    MeleeWeapon w1;
    MeleeWeapon w2;

    void Start () {
        // Restores the saved bonus, or 0 if none is saved.
        offenseInput.transform.parent.parent.GetComponent<TMP_InputField>().text = PlayerPrefs.GetInt("WEP_OFFENSE", 0).ToString();
    }

    internal void loadWeapon1(MeleeWeapon mw)
    {
        this.w1 = mw;
        updateStats();
    }

    internal void loadWeapon2(MeleeWeapon mw)
    {
        this.w2 = mw;
        updateStats();
    }

    public void offenseChanged()
    {
        updateStats();
        // Input that fails to parse is saved as 0.
        PlayerPrefs.SetInt("WEP_OFFENSE", parseOffense());
    }

    private int parseOffense()
    {
        try
        {
            // Any exception during parsing, such as bad format or overflow, falls through to
            // return 0.
            return int.Parse(offenseInput.text.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
        } catch (Exception)
        {
        }
        return 0;
    }

    private void updateStats()
    {
        if (w1 == null || w2 == null)
            return;

        int offense = parseOffense();

        // The bonus is a percentage added to 100. Example: offense 50 gives 150, so damage is
        // multiplied by 1.5.
        int offensePercentage = 100 + offense;

        w1rarityBG.color = ColorResolveScript.getColorForRarity(w1.rarity);
        setText(w1Name, w1.name);

        w2rarityBG.color = ColorResolveScript.getColorForRarity(w2.rarity);
        setText(w2Name, w2.name);

        setIngredients(w1.ingredients, w1Ings);
        setIngredients(w2.ingredients, w2Ings);

        // Example: damage 100 with offense 50 gives 150, and critdamage 50 then gives a crit hit
        // of 150*1.5 = 225.
        double w1Dmg = w1.damage * (offensePercentage / 100.0f);
        double w2Dmg = w2.damage * (offensePercentage / 100.0f);
        double w1critDmg = w1Dmg * ((100 + w1.critdamage) / 100d);
        double w2critDmg = w2Dmg * ((100 + w2.critdamage) / 100d);

        // Crit chance is taken as a percentage out of 100. Example: a 20% chance with the figures
        // above gives (80*150 + 20*225)/100 = 165 average per hit.
        double w1normHit = (100 - w1.critchance) * w1Dmg;
        double w2normHit = (100 - w2.critchance) * w2Dmg;
        double w1critHit = w1.critchance * w1critDmg;
        double w2critHit = w2.critchance * w2critDmg;

        double w1avgDmgPerHit = (w1normHit + w1critHit) / 100;
        double w2avgDmgPerHit = (w2normHit + w2critHit) / 100;

        // Basic DPS ignores crits, while Avg DPS uses the crit-weighted average hit.
        stat("Basic DPS", statGameDps, w1Dmg * w1.attacksPerSec, w2Dmg * w2.attacksPerSec);
        stat("Damage", statDmg, w1Dmg, w2Dmg);
        stat("Attack Speed", statAttackSpeed, w1.attacksPerSec, w2.attacksPerSec);
        stat("Crit Chance", statCritChance, w1.critchance, w2.critchance);
        stat("Crit Damage", statCritDamage, w1.critdamage, w2.critdamage);
        stat("Impact", statImpact, w1.impact, w2.impact);
        stat("Durability", statDurability, w1.durability, w2.durability);
        stat("Avg Hit Damage", statAvgDmgPerHit, w1avgDmgPerHit, w2avgDmgPerHit);
        stat("Avg DPS", statAvgDPS, w1avgDmgPerHit * w1.attacksPerSec, w2avgDmgPerHit * w2.attacksPerSec);

        // Forces the ingredient rows to lay out again now that slots may have been shown or
        // hidden; the parent is reached through the first slot, so each array needs at least one
        // entry.
        LayoutRebuilder.ForceRebuildLayoutImmediate( w1Ings[0].transform.parent.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(w2Ings[0].transform.parent.GetComponent<RectTransform>());
    }

    private void setIngredients(List<Ingredient> ingredients, GameObject[] ings)
    {
        // Slots beyond the ingredient count are hidden, and ingredients beyond the slot count are
        // not shown.
        for (int x = 0; x < ings.Length; x++)
        {
            if (ingredients.Count > x)
            {
                ings[x].transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(ingredients[x].quantity.ToString());
                ings[x].transform.GetChild(1).GetComponent<Image>().sprite = SpriteResolver.GetResourceSprite(ingredients[x].name);
                ings[x].SetActive(true);
            }
            else
            {
                ings[x].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Expects each stat row's children in order: 0 and 4 hold the name, 1 is weapon one's value, 2
    /// is the difference, 3 is weapon two's value.
    /// </summary>
    private void stat(string statName, GameObject statRow, double value1, double value2)
    {
        double valRound1 = System.Math.Round(value1, 1);
        double valRound2 = System.Math.Round(value2, 1);
        statRow.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(statName);
        statRow.transform.GetChild(4).GetComponent<TextMeshProUGUI>().SetText(statName);
        // Names containing "Crit" get a "%" suffix on every number.
        bool isCrit = statName.Contains("Crit");
        statRow.transform.GetChild(1).GetComponent<TextMeshProUGUI>().SetText(valRound1 + (isCrit ? "%" : string.Empty));
        // Taken from the rounded values so the shown numbers add up. Example: 12.34 vs 15.06 shows
        // 12.3, 15.1 and a green "+2.8"; a negative result is red and keeps its own minus sign.
        double diff = System.Math.Round((valRound2 - valRound1), 2);
        bool colorGreen = (diff > 0);
        TextMeshProUGUI statText = statRow.transform.GetChild(2).GetComponent<TextMeshProUGUI>();
        statText.SetText((colorGreen ? "+" : string.Empty) + diff + (isCrit ? "%" : string.Empty));
        statRow.transform.GetChild(3).GetComponent<TextMeshProUGUI>().SetText(valRound2 + (isCrit ? "%" : string.Empty));

        if (diff == 0)
        {
            statText.color = Color.white;
        }
        else if (diff < 0)
        {
            statText.color = Color.red;
        }
        else
        {
            statText.color= Color.green;
        }
    }

    private void setText(TextMeshProUGUI text, int value)
    {
        text.SetText(value + string.Empty);
    }

    private void setText(TextMeshProUGUI text, string value)
    {
        text.SetText(value);
    }
}
