/*
 * Shows two ranged weapons side by side with the difference between their stats, scaled by an
 * offense percentage the user types in. loadWeapon1 and loadWeapon2 store a weapon and call
 * updateStats, which does nothing until both are set. It then fills in names, rarity colours, ammo
 * icons and ingredient slots, derives crit-weighted and reload-aware damage figures, and writes
 * each figure to a stat row through stat. Start restores the offense value from PlayerPrefs, and
 * offenseChanged writes it back.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WeaponComparisonScript : MonoBehaviour
{
	public TextMeshProUGUI w1Name;
	public Image w1rarityBG;
	public Image w1Ammo;
	
	public TextMeshProUGUI w2Name;
	public Image w2rarityBG;
	public Image w2Ammo;

	/// <summary>
	/// Each ingredient slot needs a text as child 0 and an image as child 1. Slots beyond the
	/// weapon's ingredient count are hidden.
	/// </summary>
	public GameObject[] w1Ings;
	public GameObject[] w2Ings;

	//STATS

	public GameObject statDmg;
	/// <summary>
	/// Like statDmg, each stat row must have five TextMeshProUGUI children in the order stat writes
	/// them.
	/// </summary>
	public GameObject statFireRate;
	public GameObject statCritChance;
	public GameObject statCritDamage;
	public GameObject statHSDamage;
	public GameObject statMagSize;
	public GameObject statRange;
	public GameObject statDurability;
	public GameObject statReload;
	public GameObject statImpact;

	public GameObject statGameDps;
	public GameObject statAmmoConsumption;
	public GameObject statAvgDmgPerBullet;
	public GameObject statAvgDPS;
	public GameObject statEffectiveDPS;

	public TextMeshProUGUI offenseInput;
	
	private RangedWeapon w1;
	private RangedWeapon w2;

    void Start()
    {
		// The TMP_InputField is looked up two parents above offenseInput, so the prefab must keep
		// that nesting. A missing key shows 0.
		offenseInput.transform.parent.parent.GetComponent<TMP_InputField>().text = PlayerPrefs.GetInt("WEP_OFFENSE", 0).ToString();
	}

    internal void loadWeapon1(RangedWeapon rangedWeapon)
	{
		w1 = rangedWeapon;
		updateStats();
	}

	internal void loadWeapon2(RangedWeapon rangedWeapon)
	{
		w2 = rangedWeapon;
		updateStats();
	}

    public void offenseChanged()
    {
		updateStats();
		// The stats are refreshed before saving, and both steps read the same text, so an entry
		// that cannot be parsed is stored as 0.
		PlayerPrefs.SetInt("WEP_OFFENSE", parseOffense());
    }

	/// <summary>
	/// Any parse failure, such as empty or non-numeric text, yields 0, which means no offense
	/// bonus.
	/// </summary>
	private int parseOffense()
    {
		try
		{
			return int.Parse(offenseInput.text.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
		} catch (Exception) { }
		return 0;
	}

	private void updateStats()
    {
		// Until both weapons are loaded nothing is drawn, so loading only one leaves the panel
		// unchanged.
		if (w1 == null || w2 == null) return;

		// totalPercent turns the bonus into a multiplier: an offense of 50 gives 150, so a damage
		// of 100 becomes 150 below.
		int offensePercent = parseOffense();
		int totalPercent = 100 + offensePercent;

		//basic stats
		w1rarityBG.color = ColorResolveScript.getColorForRarity(w1.rarity);
		setText(w1Name, w1.name);

		w2rarityBG.color = ColorResolveScript.getColorForRarity(w2.rarity);
		setText(w2Name, w2.name);

		if (IconRemovalScript.hideIcons)
        {
			w1Ammo.sprite = IconRemovalScript.GetRemovedIcon();
			w2Ammo.sprite = IconRemovalScript.GetRemovedIcon();
		} else
        {
			w1Ammo.sprite = Resources.Load<Sprite>("Images/Ammo/" + w1.ammoType);
			w2Ammo.sprite = Resources.Load<Sprite>("Images/Ammo/" + w2.ammoType);
		}

		setIngredients(w1.ingredients, w1Ings);
		setIngredients(w2.ingredients, w2Ings);

		//advanced stats

		double damage1 = w1.damage * (totalPercent / 100f);
		double damage2 = w2.damage * (totalPercent / 100f);

		double critDamage1 = damage1 * ((100 + w1.critdamage) / 100d);
		double critDamage2 = damage2 * ((100 + w2.critdamage) / 100d);

		// The average hit weights normal and crit damage by crit chance, read as a percent. For
		// example, damage 100, crit chance 20 and crit damage 50 give crit hits of 150 and an
		// average of (80*100 + 20*150)/100 = 110.
		double noCrit1 = (100 - w1.critchance) * damage1;
		double noCrit2 = (100 - w2.critchance) * damage2;

		double yesCrit1 = w1.critchance * critDamage1;
		double yesCrit2 = w2.critchance * critDamage2;

		double avgHit1 = (noCrit1 + yesCrit1) / 100d;
		double avgHit2 = (noCrit2 + yesCrit2) / 100d;

		// Shots per magazine, the time to empty it at the fire rate and the damage per magazine
		// feed effective DPS, which spreads that damage over firing plus reload time. For example,
		// mag 30, ammo cost 1, fire rate 5 and reload 2 give 6 s of firing and 30*110/8 = 412.5.
		// Because the maths is done in double, an ammo cost of zero makes effective DPS NaN rather
		// than throwing.
		double bulletsPerReload1 = (double)w1.magSize / w1.ammoConsumption;
		double bulletsPerReload2 = (double)w2.magSize / w2.ammoConsumption;

		double timeToEmpty1 = bulletsPerReload1 / w1.fireRate;
		double timeToEmpty2 = bulletsPerReload2 / w2.fireRate;

		double dmgPerReload1 = bulletsPerReload1 * avgHit1;
		double dmgPerReload2 = bulletsPerReload2 * avgHit2;

		double effectiveDps1 = dmgPerReload1 / (timeToEmpty1 + w1.reload);
		double effectiveDps2 = dmgPerReload2 / (timeToEmpty2 + w2.reload);

		stat("Basic DPS", statGameDps, damage1 * w1.fireRate, damage2 * w2.fireRate);
		stat("Damage", statDmg, damage1, damage2);
		stat("Fire Rate", statFireRate, w1.fireRate, w2.fireRate);
		stat("Crit Chance", statCritChance, w1.critchance, w2.critchance);
		stat("Crit Damage", statCritDamage, w1.critdamage, w2.critdamage);
		stat("Headshot Multi", statHSDamage, w1.headshotdamage, w2.headshotdamage);
		stat("Mag Size", statMagSize, w1.magSize, w2.magSize);
		// Reload passes highIsGood as false, so a shorter reload on weapon 2 shows green.
		stat("Reload", statReload, w1.reload, w2.reload, false);
		stat("Range", statRange, w1.range, w2.range);
		stat("Impact", statImpact, w1.impact, w2.impact);
		stat("Durability", statDurability, w1.durability, w2.durability);
		stat("Ammo Cost", statAmmoConsumption, w1.ammoConsumption, w2.ammoConsumption);
		stat("Avg Hit Damage", statAvgDmgPerBullet, avgHit1, avgHit2);
		stat("Avg DPS", statAvgDPS, avgHit1 * w1.fireRate, avgHit2 * w2.fireRate);
		stat("Effective DPS", statEffectiveDPS, effectiveDps1, effectiveDps2);
	}

	private void setIngredients(List<Ingredient> ingredients, GameObject[] ings)
    {
		// Only as many ingredients as there are slots are shown, and any extras are dropped
		// without notice.
		for (int i = 0; i < ings.Length; i++)
		{
			if (ingredients.Count > i)
			{
				ings[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(ingredients[i].quantity.ToString());
				ings[i].transform.GetChild(1).GetComponent<Image>().sprite = SpriteResolver.GetResourceSprite(ingredients[i].name);
				ings[i].SetActive(true);
			} else
            {
				ings[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Fills one row: children 0 and 4 get the name, children 1 and 3 get the two rounded values,
	/// and child 2 gets the signed difference. The difference is coloured green when weapon 2 is
	/// better and red when it is worse.
	/// </summary>
	private void stat(String statName, GameObject statRow, double value1, double value2, bool highIsGood = true)
	{
		//Name
		statRow.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(statName);
		statRow.transform.GetChild(4).GetComponent<TextMeshProUGUI>().SetText(statName);

		//Value1
		double value1d = Math.Round(value1, 1);
		// Values are rounded to one decimal before the difference is taken, and the difference is
		// rounded again to hide floating-point noise. For example, 10.04 and 10.26 show as 10 and
		// 10.3, with a difference of +0.3.
		double value2d = Math.Round(value2, 1);

		// Any name containing Crit or Headshot gets a percent sign, including the Headshot Multi
		// row.
		bool isCritOrHS = statName.Contains("Crit") || statName.Contains("Headshot");

		statRow.transform.GetChild(1).GetComponent<TextMeshProUGUI>().SetText(value1d.ToString() + (isCritOrHS ? "%" : string.Empty));

		//value2
		double diff = Math.Round(value2d - value1d, 2);
		// Negative differences get their minus sign from ToString, so only positive ones need a
		// prefix.
		bool isPositive = diff > 0;
		TextMeshProUGUI statText = statRow.transform.GetChild(2).GetComponent<TextMeshProUGUI>();
		statText.SetText((isPositive ? "+" : string.Empty) + diff.ToString() + (isCritOrHS ? "%" : string.Empty));
		statRow.transform.GetChild(3).GetComponent<TextMeshProUGUI>().SetText(value2d.ToString() + (isCritOrHS ? "%" : string.Empty));

		// Ammo Cost still shows its difference but is always coloured white, because diff is
		// zeroed only after the text is written.
		if (statName.Equals("Ammo Cost")) diff = 0;

		//color
		if (diff == 0) statText.color = Color.white;
		else if (diff < 0)
        {
			statText.color = highIsGood ? Color.red : Color.green;
		} else
        {
			statText.color = highIsGood ? Color.green : Color.red;
        }
	}

	private void setText(TextMeshProUGUI text, int value)
    {
		text.SetText(value.ToString());
	}

	private void setText(TextMeshProUGUI text, String value)
	{
		text.SetText(value);
	}
}
