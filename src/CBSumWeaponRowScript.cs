using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Summary row of one weapon category: per rarity, how many weapons are booked out of all. Unique
/// weapons cannot be booked and are not counted. Tapping a rarity lists its weapons not booked yet.
/// </summary>
public class CBSumWeaponRowScript : MonoBehaviour
{
    public TextMeshProUGUI[] stats;

    private List<BaseWeapon> weapons = new List<BaseWeapon>();
    private string label;

    public void Calculate(List<RangedWeaponType> types, string label)
    {
        List<BaseWeapon> all = new List<BaseWeapon>();
        foreach (RangedWeaponType type in types) all.AddRange(type.weapons);
        calculate(all, label);
    }

    public void Calculate(List<MeleeWeaponType> types, string label)
    {
        List<BaseWeapon> all = new List<BaseWeapon>();
        foreach (MeleeWeaponType type in types) all.AddRange(type.weapons);
        calculate(all, label);
    }

    private void calculate(List<BaseWeapon> all, string label)
    {
        this.label = label;
        weapons = all.FindAll(w => !w.unique);
        int[] booked = new int[6], total = new int[6];
        foreach (BaseWeapon weapon in weapons)
        {
            int r = ColorResolveScript.getIntForRarity(weapon.rarity);
            total[r]++;
            if (CBStatusItemScript.isMarked(weapon.GetBookedKey())) booked[r]++;
        }
        CBSumHeroRowScript.showCounts(stats, booked, total);
    }

    public void statClicked(int rarity)
    {
        List<BaseWeapon> missing = weapons.FindAll(w => ColorResolveScript.getIntForRarity(w.rarity) == rarity && !CBStatusItemScript.isMarked(w.GetBookedKey()));
        FindObjectOfType<MyWeaponsMiniListScript>().initWithSubList(missing, "Missing " + ColorResolveScript.getRarityForRarityInt(rarity) + " " + label);
    }
}
