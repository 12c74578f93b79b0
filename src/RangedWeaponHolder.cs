/*
 * Container that splits ranged weapon types into five category lists, one per field.
 */
using System.Collections.Generic;

[System.Serializable]
public class RangedWeaponHolder {
	public List<RangedWeaponType> assaultRifles, shotguns, pistols, snipers, explosives;
}
