/*
 * Pairs a category name with the ranged weapons it contains.
 */
using System.Collections.Generic;

[System.Serializable]
public class RangedWeaponType {
	public string name;
	public List<RangedWeapon> weapons;
}
