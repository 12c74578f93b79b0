/*
 * Lists the player's weapons by category through a dropdown that combines ranged and melee
 * categories. `initList` stores the weapon holders, and the first `loadAndShow` fills the dropdown
 * and shows its first category. Choosing a category maps its text to a weapon list on the matching
 * holder, then rebuilds the weapon groups and sizes the content from the heights they report.
 */
using MaterialUI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;

public class MyWeaponsListScript : MonoBehaviour
{
    public GameObject contentMyWeps;
    public Dropdown myWepCategories;
    public GameObject prefabWepType;
    List<Dropdown.OptionData> categoryOptions;
    private RangedWeaponHolder rangedWeapon;
    private MeleeWeaponHolder meleeWeapons;
    /// <summary>
    /// These strings are both the dropdown labels and the switch keys below, so the two must stay
    /// identical.
    /// </summary>
    List<string> ranged = new List<string>()
    {
        "Assault Rifles", "Shotguns", "Pistols", "Snipers", "Explosive Weapons"
    };
    /// <summary>
    /// Added after the ranged names, so melee options occupy dropdown indices 5 to 10.
    /// </summary>
    List<string> melee = new List<string>()
    {
        "Swords", "Axes", "Spears", "Scythes", "Clubs","Hardware"
    };
    public Tweener tweener;
    private bool loaded;

    public void loadAndShow()
    {
        if (loaded)
        {
            tweener.enabled = true;
            return;
        }
        initDD();
        loaded = true;
        tweener.enabled = true;
    }

    public void initList(RangedWeaponHolder rangedWeapon, MeleeWeaponHolder meleeWeapons)
    {
        this.rangedWeapon = rangedWeapon;
        this.meleeWeapons = meleeWeapons;
    }

    /// <summary>
    /// Options are cleared first, so repeated calls do not duplicate the categories.
    /// </summary>
    public void initDD()
    {
        myWepCategories.ClearOptions();
        categoryOptions = new List<Dropdown.OptionData>();
        foreach (String s in ranged)
        {
            categoryOptions.Add(new Dropdown.OptionData(s));
        }
        foreach (String s in melee)
        {
            categoryOptions.Add(new Dropdown.OptionData(s));
        }
        myWepCategories.AddOptions(categoryOptions);
        // Shows the first option, Assault Rifles, without waiting for a dropdown event.
        myWepCategoryChanged(0);
    }

    /// <summary>
    /// Decides ranged or melee by the option text; any text not in the ranged list is treated as
    /// melee.
    /// </summary>
    public void myWepCategoryChanged(int index)
    {
        String selectedCategory = myWepCategories.options[index].text;
        if (ranged.Contains(selectedCategory))
        {
            List<RangedWeaponType> types = getRangedTypesForName(selectedCategory);
            addMyWeps(types);
        }
        else
        {
            List<MeleeWeaponType> types = getMeleeTypesForName(selectedCategory);
            addMyWeps(types);
        }
    }

    /// <summary>
    /// Returns null for a name that matches no case.
    /// </summary>
    List<MeleeWeaponType> getMeleeTypesForName(string category)
    {
        switch (category)
        {
            case "Swords": return meleeWeapons.swords;
            case "Axes": return meleeWeapons.axes;
            case "Spears": return meleeWeapons.spears;
            case "Scythes": return meleeWeapons.scythes;
            case "Clubs": return meleeWeapons.clubs;
            case "Hardware": return meleeWeapons.hardware;
        }
        return null;
    }

    /// <summary>
    /// Mirrors the melee lookup for the five ranged names.
    /// </summary>
    List<RangedWeaponType> getRangedTypesForName(string category)
    {
        switch (category)
        {
            case "Assault Rifles": return rangedWeapon.assaultRifles;
            case "Shotguns": return rangedWeapon.shotguns;
            case "Pistols": return rangedWeapon.pistols;
            case "Snipers": return rangedWeapon.snipers;
            case "Explosive Weapons": return rangedWeapon.explosives;
        }
        return null;
    }

    /// <summary>
    /// Each group's `init` returns its own height; the total adds 25 per group for gaps. For
    /// example, groups of 300 and 400 give 700 + 50 = 750.
    /// </summary>
    private void addMyWeps(List<RangedWeaponType> weaponType)
    {
        clearMyWeps();
        int verticalSpace = 0;
        for(int i = 0; i < weaponType.Count; i++)
        {
            RangedWeaponType type = weaponType[i];
            GameObject go = Instantiate(prefabWepType);
            verticalSpace +=go.GetComponent<WeaponGroupScript>().init(type);
            go.transform.SetParent(contentMyWeps.transform,false);
        }
        contentMyWeps.GetComponent<RectTransform>().sizeDelta = new Vector2(0, verticalSpace + 25 * weaponType.Count);
        contentMyWeps.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Same layout rules as the ranged overload.
    /// </summary>
    private void addMyWeps(List<MeleeWeaponType> weaponType)
    {
        clearMyWeps();
        int verticalSpace = 0;
        for (int i = 0; i < weaponType.Count; i++)
        {
            MeleeWeaponType type = weaponType[i];
            GameObject go = Instantiate(prefabWepType);
            verticalSpace += go.GetComponent<WeaponGroupScript>().init(type);
            go.transform.SetParent(contentMyWeps.transform,false);
        }
        contentMyWeps.GetComponent<RectTransform>().sizeDelta = new Vector2(0, verticalSpace + 25 * weaponType.Count);
        contentMyWeps.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Destroys immediately, from the last child down, so old groups are gone before the new ones
    /// are added.
    /// </summary>
    private void clearMyWeps()
    {
        for (int i = contentMyWeps.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(contentMyWeps.transform.GetChild(i).gameObject);
        }
    }
}
