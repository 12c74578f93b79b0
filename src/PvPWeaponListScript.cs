/*
 * Shows a side-by-side stat comparison of two PvP weapons, chosen either by category and rarity
 * dropdowns or by an image picker. initList must supply the weapon list before loadAndShow, which
 * builds the dropdowns and the picker once and afterwards only replays the tween. Dropdown changes
 * and picker choices both set w1 or w2 and then call updateStats. updateStats does nothing until
 * both slots are filled, then writes every stat row through stat.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PvPWeaponListScript : MonoBehaviour
{
    public Dropdown wepCat1;
    public Dropdown wepCat2;
    public Dropdown wepList1;
    public Dropdown wepList2;

    public TextMeshProUGUI w2Name;
    public Image w2rarityBG;

    public TextMeshProUGUI w1Name;
    public Image w1rarityBG;

    public GameObject statGameDps;
    public GameObject statDmg;
    public GameObject statFireRate;
    public GameObject statMagSize;
    public GameObject statRange;
    public GameObject statReload;
    public GameObject statImpact;
    public GameObject statEffectiveDPS;
    public GameObject statHeadshotDmg;
    public GameObject statEnvDmg;
    public GameObject statSpreadBase;
    public GameObject statSpreadSprint;
    public GameObject statSpreadJump;
    public GameObject statSpreadDownSight;
    public GameObject statSpreadStanding;
    public GameObject statSpreadCrouchS;
    public GameObject statRecoilHoriz;
    public GameObject statRecoilVert;
    public GameObject statRecoilHorizGame;
    public GameObject statRecoilVertGame;
    public GameObject statRecoilDownSight;

    public WhiteCat.Tween.Tweener tweener;

    public GameObject ddSelector;
    public GameObject imgSelector;
    public GameObject ddSelectorButton;
    public GameObject imgSelectorButton;

    public Image w1ImgBackground;
    public Image w1ImgWeapon;
    public Image w2ImgBackground;
    public Image w2ImgWeapon;

    public PvPPickWeaponDialogScript imgPicker;

    private bool loaded = false;
    /// <summary>
    /// Set only by initList; every dropdown list and lookup is built from it.
    /// </summary>
    private List<PvPWeaponType> weaponTypes;

    /// <summary>
    /// Slots for the left and right weapon; null until first selected, and null again if a dropdown
    /// lookup finds no match.
    /// </summary>
    private PvPWeapon w1;
    private PvPWeapon w2;

    public void loadAndShow()
    {
        if (loaded)
        {
            tweener.enabled = true;
            return;
        }

        initDD();
        initImgSelector();

        // The first call leaves w2 null, so its updateStats returns early and the stats are first
        // drawn by the second call. Both must run before selectorModeImg, which reads w1 and w2
        // for the images.
        wepCat1Changed(0);
        wepCat2Changed(0);
        loaded = true;
        selectorModeImg();
        tweener.enabled = true;
    }

    private void initImgSelector()
    {
        imgPicker.init(weaponTypes, this);
    }

    public void selectorModeImg()
    {
        ddSelector.SetActive(false);
        ddSelectorButton.SetActive(true);
        imgSelector.SetActive(true);
        imgSelectorButton.SetActive(false);
        updateWepImg(true);
        updateWepImg(false);
    }

    public void selectorModeDD()
    {
        ddSelector.SetActive(true);
        ddSelectorButton.SetActive(false);
        imgSelector.SetActive(false);
        imgSelectorButton.SetActive(true);
    }

    internal void initList(List<PvPWeaponType> weaponTypes)
    {
        this.weaponTypes = weaponTypes;
    }

    public void wepCat1Changed(int index)
    {
        string category = wepCat1.options[index].text;
        initWepList(category, wepList1);
        // Selects the first rarity of the new list; the assignment expression passes that 0 on to
        // wep1Changed.
        wep1Changed(wepList1.value = 0);
    }

    private void initWepList(string category, Dropdown wepList)
    {
        wepList.ClearOptions();

        List<Dropdown.OptionData> rarityOptions = new List<Dropdown.OptionData>();

        // Every type whose name equals the category adds its weapons. Rarity is the only label, so
        // equal rarities show up as repeated entries.
        foreach (PvPWeaponType type in weaponTypes)
        {
            if (type.name.Equals(category))
            {
                foreach (PvPWeapon weap in type.weapons)
                {
                    rarityOptions.Add(new Dropdown.OptionData(weap.rarity));
                }
            }
        }

        wepList.AddOptions(rarityOptions);
    }

    public void wepCat2Changed(int index)
    {
        string category = wepCat2.options[index].text;
        initWepList(category, wepList2);
        wep2Changed(wepList2.value = 0);
    }

    public void wep1Changed(int index)
    {
        string category = wepCat1.options[wepCat1.value].text;
        string rarity = wepList1.options[index].text;

        // The lookup uses the category and rarity text, so entries with a repeated rarity all
        // resolve to the first matching weapon.
        w1 = getWeapon(category, rarity);
        updateStats();
    }

    public void wep2Changed(int index)
    {
        string category = wepCat2.options[wepCat2.value].text;
        string rarity = wepList2.options[index].text;

        w2 = getWeapon(category, rarity);
        updateStats();
    }

    /// <summary>
    /// Called back from the image picker; unlike the dropdown path, it stores the given weapon
    /// directly and also refreshes that slot's images.
    /// </summary>
    public void weaponPicked(bool isWep1, PvPWeapon pvpWeapon)
    {
        if(isWep1)
        {
            w1 = pvpWeapon;
        }else
        {
            w2 = pvpWeapon;
        }

        updateWepImg(isWep1);
        updateStats();
    }

    private void updateWepImg(bool isWep1)
    {
        if(isWep1)
        {
            // Reads the slot without a null check, so the slot must be filled before this runs.
            w1ImgWeapon.sprite = SpriteResolver.GetBRWeapon(w1.img);
            w1ImgBackground.sprite = SpriteResolver.GetRarityCard(w1.rarity);
        } else
        {
            w2ImgWeapon.sprite = SpriteResolver.GetBRWeapon(w2.img);
            w2ImgBackground.sprite = SpriteResolver.GetRarityCard(w2.rarity);
        }
    }

    private void updateStats()
    {
        if(w1 == null || w2 == null)
        {
            return;
        }

        w1rarityBG.color = ColorResolveScript.getColorForRarity(w1.rarity);
        setText(w1Name, w1.name);

        w2rarityBG.color = ColorResolveScript.getColorForRarity(w2.rarity);
        setText(w2Name, w2.name);

        double dmg1 = w1.damage;
        double dmg2 = w2.damage;

        // Game DPS is damage times fire rate: 30 damage at 5.5 shots per second gives 165.
        stat("Game DPS", statGameDps, dmg1 * w1.fireRate, dmg2 * w2.fireRate);
        stat("Damage", statDmg, dmg1, dmg2);
        stat("Fire Rate", statFireRate, w1.fireRate, w2.fireRate);
        stat("Mag Size", statMagSize, w1.magSize, w2.magSize);
        // True for lowIsGood makes a smaller second value show green; the spread and recoil rows
        // below also pass isPercent to show percentages.
        stat("Reload", statReload, w1.reload, w2.reload, true);
        stat("Range", statRange, w1.range, w2.range);
        stat("Impact", statImpact, w1.impact, w2.impact);
        stat("Headshot Dmg", statHeadshotDmg, w1.headshotDamage, w2.headshotDamage);
        stat("Environment Dmg", statEnvDmg, w1.envDamage, w2.envDamage);

        stat("Spread Base", statSpreadBase, w1.spreadBase, w2.spreadBase, true, false);
        stat("Spread Sprinting", statSpreadSprint, w1.spreadSprint, w2.spreadSprint, true, true);
        stat("Spread Jumping", statSpreadJump, w1.spreadJump, w2.spreadJump, true, true);
        stat("Spread Aiming", statSpreadDownSight, w1.spreaDownSight, w2.spreaDownSight, true, true);
        stat("Spread Still", statSpreadStanding, w1.spreadStandingStill, w2.spreadStandingStill, true, true);
        stat("Spread Crouch", statSpreadCrouchS, w1.spreadCrouch, w2.spreadCrouch, true, true);

        stat("Recoil Horizontal", statRecoilHoriz, w1.recoilHorizontal, w2.recoilHorizontal, true, false);
        stat("Recoil Vertical", statRecoilVert, w1.recoilVertical, w2.recoilVertical, true, false);
        stat("Recoil Horiz. Gamepad", statRecoilHorizGame, w1.recoilHorizonalGamepad, w2.recoilHorizonalGamepad, true, false);
        stat("Recoil Vert. Gamepad", statRecoilVertGame, w1.recoilVerticalGamepad, w2.recoilVerticalGamepad, true, false);
        stat("Recoil Aiming", statRecoilDownSight, w1.recoilDownSight, w2.recoilDownSight, true, true);

        double magsize1 = w1.magSize;
        double magsize2 = w2.magSize;
        // Effective DPS spreads one magazine's damage over the time to fire it plus the reload.
        // For example, damage 30, magazine 30, fire rate 5.5 and reload 2.1 give 900 / (5.4545 +
        // 2.1) ≈ 119.13.
        double timeToEmpty1 = (magsize1 / w1.fireRate);
        double timeToEmpty2 = (magsize2 / w2.fireRate);
        double fullDmg1 = magsize1 * dmg1;
        double fullDmg2 = magsize2 * dmg2;

        double effectiveDPS1 = fullDmg1 / (timeToEmpty1 + w1.reload);
        double effectiveDPS2 = fullDmg2 / (timeToEmpty2 + w2.reload);
        stat("Effective DPS", statEffectiveDPS, effectiveDPS1, effectiveDPS2);
    }

    /// <summary>
    /// Fills one stat row whose children must be in a fixed order: 0 and 4 take the name, 1 the
    /// first value, 2 the difference and 3 the second value. Values are rounded to two places
    /// before the percent scaling, so 0.254 shows as 25%.
    /// </summary>
    private void stat(string statName, GameObject statRow, double value1, double value2, bool lowIsGood = false, bool isPercent = false)
    {
        double val1 = Math.Round(value1, 2);
        double val2 = Math.Round(value2, 2);

        if (isPercent)
        {
            val1 = val1 * 100;
            val2 = val2 * 100;
        }

        statRow.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(statName);
        statRow.transform.GetChild(4).GetComponent<TextMeshProUGUI>().SetText(statName);
        statRow.transform.GetChild(1).GetComponent<TextMeshProUGUI>().SetText(val1.ToString() + (isPercent ? "%" : string.Empty));

        // The difference is second minus first, so a positive value means the right weapon is
        // higher: 30 against 36 damage shows +6.
        double diff = Math.Round(val2 - val1, 2);
        bool greater = diff > 0;
        TextMeshProUGUI text = statRow.transform.GetChild(2).GetComponent<TextMeshProUGUI>();
        text.SetText((greater ? "+" : string.Empty) + diff.ToString() + (isPercent ? "%" : string.Empty));
        statRow.transform.GetChild(3).GetComponent<TextMeshProUGUI>().SetText(val2.ToString() + (isPercent ? "%" : string.Empty));

        // For Range with a first value of exactly 1, only the colour logic sees the flipped sign;
        // the text written above keeps the original difference.
        if (statName.Equals("Range"))
        {
            if (value1 == 1)
            {
                diff *= -1;
            }
        }

        // Colours follow the rounded difference. Zero is white; otherwise the text is green when
        // the change goes the good way for lowIsGood and red when not. Reload 2.1 against 2.3
        // gives +0.2 in red.
        if (diff == 0)
        {
            text.color = Color.white;
        }
        else if (diff < 0)
        {
            text.color = lowIsGood ? Color.green : Color.red;
        }
        else
        {
            text.color = lowIsGood ? Color.red : Color.green;
        }
    }

    /// <summary>
    /// Returns the first weapon whose type name matches the category and whose rarity matches, or
    /// null when none does.
    /// </summary>
    private PvPWeapon getWeapon(string category, string rarity)
    {
        foreach (PvPWeaponType type in weaponTypes)
        {
            if (type.name.Equals(category))
            {
                foreach (PvPWeapon weap in type.weapons)
                {
                    if (weap.rarity.Equals(rarity))
                    {
                        return weap;
                    }
                }
            }
        }
        return null;
    }

    private void initDD()
    {
        wepCat1.ClearOptions();
        wepCat2.ClearOptions();

        List<Dropdown.OptionData> categoryOptions = new List<Dropdown.OptionData>();

        foreach (PvPWeaponType type in weaponTypes)
        {
            categoryOptions.Add(new Dropdown.OptionData(type.name));
        }

        // Both category dropdowns get one option list built from weaponTypes in order, so index 0
        // is the first type in each.
        wepCat1.AddOptions(categoryOptions);
        wepCat2.AddOptions(categoryOptions);
    }

    private void setText(TextMeshProUGUI text, int value)
    {
        text.SetText(value.ToString());
    }

    private void setText(TextMeshProUGUI text, string value)
    {
        text.SetText(value);
    }
}
