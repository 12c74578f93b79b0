/*
 * Lets the user pick two ranged weapons for WeaponComparisonScript, either through cascading
 * category, type and weapon dropdowns or through two autocomplete search boxes. initList must
 * supply the weapon data before the first loadAndShow. That call hands the melee data to the melee
 * list, fills the category dropdowns, builds a name-to-weapon map for search, and selects the
 * first entry of every dropdown. Every selection path ends in loadWeapon1 or loadWeapon2 on wcs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponListScript : MonoBehaviour, AutoCompleteInterface
{
    private RangedWeaponHolder rangedWeapon;
    private MeleeWeaponHolder meleeWeapons;
    public MeleeWeaponListScript meleeListScript;
    public AutoCompleteScript ranged1ACScript;
    public AutoCompleteScript ranged2ACScript;
    public Dropdown wepCat1;
    public Dropdown wepCat2;
    public Dropdown wepType1;
    public Dropdown wepType2;
    public Dropdown wepList1;
    public Dropdown wepList2;
    public WhiteCat.Tween.Tweener tweener;
    public WeaponComparisonScript wcs;

    public GameObject SearchIcon;
    public GameObject DDIcon;

    public GameObject SearchSelector;
    public GameObject DDSelector;

    public GameObject SearchSelectorM;
    public GameObject DDSelectorM;

    public RectTransform scrollView;
    public RectTransform scrollViewM;

    List<Dropdown.OptionData> categoryOptions;
    private bool loaded = false;

    /// <summary>
    /// Category labels shown in the dropdowns. Each must match a case in getTypesForName, since an
    /// unmatched label returns null and the loops over its types would throw.
    /// </summary>
    private List<string> ranged = new List<string> { "Assault Rifles", "Shotguns", "Pistols", "Snipers", "Explosive Weapons" };

    /// <summary>
    /// Keyed by weapon name across all categories, so names must be unique; filled once by initMap.
    /// </summary>
    private Dictionary<string, RangedWeapon> weaponsMap = new Dictionary<string, RangedWeapon>();

    public void loadAndShow()
    {
        if (loaded)
        {
            tweener.enabled = true;
            return;
        }
        meleeListScript.initDD(this.meleeWeapons);
        initDD();
        initMap();

        wepCat1Changed(0);
        wepCat2Changed(0);

        SetSelector(true);
        loaded = true;
        tweener.enabled = true;
    }

    public void SetSelector(bool dd)
    {
        SearchSelector.SetActive(!dd);
        DDSelector.SetActive(dd);

        SearchSelectorM.SetActive(!dd);
        DDSelectorM.SetActive(dd);

        SearchIcon.SetActive(dd);
        DDIcon.SetActive(!dd);

        // Both scroll views get the same top offset: 300 units down in dropdown mode, 120 in
        // search mode.
        scrollViewM.offsetMax = new Vector2(0, dd ? -300 : -120);
        scrollView.offsetMax = new Vector2(0, dd ? -300 : -120);
    }

    private void initMap()
    {
        List<string> names = new List<string>();

        foreach (string cat in ranged)
        {
            List<RangedWeaponType> types = getTypesForName(cat);
            foreach (RangedWeaponType type in types)
            {
                foreach (RangedWeapon weapon in type.weapons)
                {
                    // A null name is logged with its category and type before Add, which throws on
                    // a null key.
                    if (weapon.name == null)
                    {
                        Debug.Log(cat);
                        Debug.Log(type.name);
                    }
                    names.Add(weapon.name);
                    // Dictionary.Add throws on a repeated name, so two weapons that share a name
                    // stop the map build.
                    weaponsMap.Add(weapon.name, weapon);
                }
            }
        }

        // Both search boxes get the same sorted list and tell their selections apart by the id r1
        // or r2.
        names.Sort();

        ranged1ACScript.SetItems(names, this, "r1");
        ranged2ACScript.SetItems(names, this, "r2");
    }

    public void ItemSelected(string item, string ac_id)
    {
        // The id decides which comparison slot is loaded; the item must be a key in weaponsMap or
        // the indexer throws.
        if (ac_id.Equals("r1"))
        {
            wcs.loadWeapon1(weaponsMap[item]);
        }
        if (ac_id.Equals("r2"))
        {
            wcs.loadWeapon2(weaponsMap[item]);
        }
    }

    private void initDD()
    {
        wepCat1.ClearOptions();
        wepCat2.ClearOptions();

        categoryOptions = new List<Dropdown.OptionData>();

        foreach(string category in ranged)
        {
            categoryOptions.Add(new Dropdown.OptionData(category));
        }

        wepCat1.AddOptions(categoryOptions);
        wepCat2.AddOptions(categoryOptions);
    }

    public void wepCat1Changed(int index)
    {
        string category = wepCat1.options[index].text;
        List<RangedWeaponType> weaponTypes = getTypesForName(category);
        initWepTypes(weaponTypes, wepType1);
        // Refills the type dropdown for the new category, selects its first type, and cascades
        // down to the weapon list and the comparison.
        wepType1Changed(wepType1.value = 0);
    }

    public void wepCat2Changed(int index)
    {
        string category = wepCat2.options[index].text;
        List<RangedWeaponType> weaponTypes = getTypesForName(category);
        initWepTypes(weaponTypes, wepType2);
        wepType2Changed(wepType2.value = 0);
    }

    private void initWepTypes(List<RangedWeaponType> weaponTypes, Dropdown wepType)
    {
        wepType.ClearOptions();

        List<Dropdown.OptionData> typeOptions = new List<Dropdown.OptionData>();

        foreach (RangedWeaponType type in weaponTypes)
        {
            typeOptions.Add(new Dropdown.OptionData(type.name));
        }

        wepType.AddOptions(typeOptions);
    }

    public void wepType1Changed(int index)
    {
        // The category is read again from the dropdown rather than passed in, so the dropdown must
        // already show the category the types were built from.
        List<RangedWeaponType> weaponTypes = getTypesForName(wepCat1.options[wepCat1.value].text);
        string typename = wepType1.options[index].text;
        initWepList(typename, wepList1, weaponTypes);
        wep1Changed(wepList1.value = 0);
    }

    internal void initList(RangedWeaponHolder rangedWeapon, MeleeWeaponHolder meleeWeapons)
    {
        this.rangedWeapon = rangedWeapon;
        this.meleeWeapons = meleeWeapons;
    }

    public void wepType2Changed(int index)
    {
        List<RangedWeaponType> weaponTypes = getTypesForName(wepCat2.options[wepCat2.value].text);
        string typename = wepType2.options[index].text;
        initWepList(typename, wepList2, weaponTypes);
        wep2Changed(wepList2.value = 0);
    }

    private void initWepList(string type, Dropdown wepList, List<RangedWeaponType> weaponTypes)
    {
        wepList.ClearOptions();

        List<Dropdown.OptionData> weapOptions = new List<Dropdown.OptionData>();

        // Every type in the category whose name matches adds its weapons, in list order.
        foreach (RangedWeaponType weaponType in weaponTypes)
        {
            if(weaponType.name.Equals(type))
            {
                foreach (RangedWeapon weapon in weaponType.weapons)
                {
                    weapOptions.Add(new Dropdown.OptionData(weapon.name));
                }
            }
        }

        wepList.AddOptions(weapOptions);
    }

    public void wep1Changed(int index)
    {
        List<RangedWeaponType> weaponTypes = getTypesForName(wepCat1.options[wepCat1.value].text);
        string wepName = wepList1.options[index].text;

        // getWeapon searches all types of the category, not just the selected one, and returns the
        // first name match or null.
        wcs.loadWeapon1(getWeapon(wepName, weaponTypes));
    }

    public void wep2Changed(int index)
    {
        List<RangedWeaponType> weaponTypes = getTypesForName(wepCat2.options[wepCat2.value].text);
        string wepName = wepList2.options[index].text;

        wcs.loadWeapon2(getWeapon(wepName, weaponTypes));
    }

    private RangedWeapon getWeapon(string wepName, List<RangedWeaponType> weaponType)
    {
        foreach (RangedWeaponType type in weaponType)
        {
            foreach (RangedWeapon weap in type.weapons)
            {
                if (weap.name.Equals(wepName))
                {
                    return weap;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Maps a category label to the matching list in the ranged holder; any other text gives null.
    /// </summary>
    private List<RangedWeaponType> getTypesForName(string category)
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
}
