/*
 * Serializable melee catalogue with six category lists, each made of named MeleeWeaponType groups
 * that hold the weapons; CBSummaryScript passes each list to its matching row.
 */
using System.Collections.Generic;

[System.Serializable]
public class MeleeWeaponHolder
{
    public List<MeleeWeaponType> swords;
    public List<MeleeWeaponType> axes;
    public List<MeleeWeaponType> spears;
    public List<MeleeWeaponType> scythes;
    public List<MeleeWeaponType> clubs;
    public List<MeleeWeaponType> hardware;
}

[System.Serializable]
public class MeleeWeaponType
{
    public string name;
    public List<MeleeWeapon> weapons;
}
