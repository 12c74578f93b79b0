/*
 * Serializable weapon record with stats, source and crafting ingredients; both methods build
 * per-weapon storage keys from the name, e.g. "Foo" gives WEAPON_Foo_BOOKED and WEAPON_Foo_OWNED.
 */
using System.Collections.Generic;

[System.Serializable]
public class BaseWeapon
{
    public string name;
    public string rarity;
    public double damage;
    public int critchance;
    public int critdamage;
    public int durability;
    public double impact;
    public string source;
    public List<Ingredient> ingredients;
    public bool unique;

    public string GetBookedKey()
    {
        return "WEAPON_" + name + "_BOOKED";
    }

    public string GetOwnedKey()
    {
        return "WEAPON_" + name + "_OWNED";
    }
}
