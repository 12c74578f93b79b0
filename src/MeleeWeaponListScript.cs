/*
 * Drives two melee weapon pickers, each a chain of category, type and weapon dropdowns, plus two
 * autocomplete fields, all feeding a comparison view. initDD must run first with the weapon data.
 * It fills both category dropdowns, cascades each to its first type and weapon, and builds a
 * name-to-weapon map for autocomplete. A change at any level refills the levels below and
 * reselects their first entry, so each chain ends by loading a weapon into slot 1 or 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MeleeWeaponListScript : MonoBehaviour, AutoCompleteInterface {

    MeleeWeaponHolder meleeWeapons;

    public AutoCompleteScript melee1ACScript;
    public AutoCompleteScript melee2ACScript;

    public Dropdown wepCat1;
    public Dropdown wepCat2;
    public Dropdown wepType1;
    public Dropdown wepType2;
    public Dropdown wepList1;
    public Dropdown wepList2;
    public MeleeWeaponComparisonScript wcs;

    List<Dropdown.OptionData> categoryOptions;
    /// <summary>
    /// These strings must match the cases in getTypesForName, since any other name yields null.
    /// </summary>
    List<string> melee = new List<string>{ "Swords", "Axes", "Spears", "Scythes", "Clubs", "Hardware" };

    Dictionary<string, MeleeWeapon> weaponsMap = new Dictionary<string, MeleeWeapon>();

    public void initDD(MeleeWeaponHolder meleeWeapons) {
        this.meleeWeapons = meleeWeapons;

        wepCat1.ClearOptions();
        wepCat2.ClearOptions();
    

        categoryOptions = new List<Dropdown.OptionData>();
        foreach(string cat in melee) {
            categoryOptions.Add(new Dropdown.OptionData(cat));
        }
        wepCat1.AddOptions(categoryOptions);
        wepCat2.AddOptions(categoryOptions);

        wepCat1Changed(0);
        wepCat2Changed(0);


        initMap();
    }

    void initMap() {
        List<string> list = new List<string>();
        foreach (string cat in melee) {
            foreach (MeleeWeaponType weaponType in getTypesForName(cat)) {
                foreach (MeleeWeapon weapon in weaponType.weapons) {
                    list.Add(weapon.name);
                    // Dictionary.Add throws on a repeated weapon name, so names must be unique
                    // across all categories.
                    weaponsMap.Add(weapon.name, weapon);
                }
            }
        }


        list.Sort();
        // The ids M1 and M2 come back in ItemSelected and tell which slot the chosen name loads
        // into.
        melee1ACScript.SetItems(list, this, "M1");
        melee2ACScript.SetItems(list, this, "M2");
    }

    /// <summary>
    /// item must be a key of weaponsMap, which holds every name given to the autocomplete fields.
    /// </summary>
    public void ItemSelected(string item, string ac_id) {
        if(ac_id.Equals("M1")) {
            wcs.loadWeapon1(weaponsMap[item]);
        }
        if(ac_id.Equals("M2")) {
            wcs.loadWeapon2(weaponsMap[item]);
        }
    }

    public void wepCat1Changed(int index) {
        string category = wepCat1.options[index].text;
        List<MeleeWeaponType> types = getTypesForName(category);
        initWepTypes(types, wepType1);
        // The assignment yields 0, so the first type is selected and passed on in one step. The
        // direct call rebuilds the weapon list even when value was already 0 and no change event
        // fires.
        wepType1Changed(wepType1.value = 0);
    }
    public void wepCat2Changed(int index) {
        string category = wepCat2.options[index].text;
        List<MeleeWeaponType> types = getTypesForName(category);
        initWepTypes(types, wepType2);
        wepType2Changed(wepType2.value = 0);
    }

    void initWepTypes(List<MeleeWeaponType> weaponTypes, Dropdown wepType) {
        wepType.ClearOptions();

        List<Dropdown.OptionData> typeOptions = new List<Dropdown.OptionData>();
        foreach (MeleeWeaponType type in weaponTypes) {
            typeOptions.Add(new Dropdown.OptionData(type.name));
        }
        wepType.AddOptions(typeOptions);
    }

    public void wepType1Changed(int index) {
        // The category comes from wepCat1's current value rather than an argument, so the category
        // dropdown must already hold its selection.
        List<MeleeWeaponType> types = getTypesForName(wepCat1.options[wepCat1.value].text);
        string type = wepType1.options[index].text;
        initWepList(type, wepList1, types);
        wep1Changed(wepList1.value = 0);
    }

    public void wepType2Changed(int index) {
        List<MeleeWeaponType> types = getTypesForName(wepCat2.options[wepCat2.value].text);
        string type = wepType2.options[index].text;
        initWepList(type, wepList2, types);
        wep2Changed(wepList2.value = 0);
    }

    void initWepList(string type, Dropdown wepList, List<MeleeWeaponType> weaponTypes) {
        wepList.ClearOptions();

        List<Dropdown.OptionData> weaponOptions = new List<Dropdown.OptionData>();
        foreach (MeleeWeaponType mwt in weaponTypes) {
            // Only the type whose name matches exactly contributes weapons.
            if (mwt.name.Equals(type)) {
                foreach (MeleeWeapon wep in mwt.weapons) {
                    weaponOptions.Add(new Dropdown.OptionData(wep.name));
                }
            }
        }
        wepList.AddOptions(weaponOptions);
    }

    /// <summary>
    /// Looks the name up only within this slot's current category.
    /// </summary>
    public void wep1Changed(int index) {
        List<MeleeWeaponType> types = getTypesForName(wepCat1.options[wepCat1.value].text);
        string wepName = wepList1.options[index].text;

        MeleeWeapon wep = getWeapon(wepName, types);
        wcs.loadWeapon1(wep);
    }

    public void wep2Changed(int index) {
        List<MeleeWeaponType> types = getTypesForName(wepCat2.options[wepCat2.value].text);
        string wepName = wepList2.options[index].text;

        MeleeWeapon wep = getWeapon(wepName, types);
        wcs.loadWeapon2(wep);
    }


    /// <summary>
    /// Searches the given types in order by name and returns null when no weapon matches.
    /// </summary>
    MeleeWeapon getWeapon(string wepName, List<MeleeWeaponType> weaponType) {
        foreach (MeleeWeaponType mwt in weaponType) {
            foreach (MeleeWeapon wep in mwt.weapons) {
                if (wep.name.Equals(wepName)) {
                    return wep;
                }
            }
        }
        return null;
    }

    List<MeleeWeaponType> getTypesForName(string category) {
        switch(category) {
            case "Swords": return meleeWeapons.swords;
            case "Axes": return meleeWeapons.axes;
            case "Spears": return meleeWeapons.spears;
            case "Scythes": return meleeWeapons.scythes;
            case "Clubs": return meleeWeapons.clubs;
            case "Hardware": return meleeWeapons.hardware;
        }
        return null;
    }
}
