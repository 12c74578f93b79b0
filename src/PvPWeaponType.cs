/*
 * Groups a named weapon category with its list of weapon stat records.
 */
using System.Collections.Generic;


[System.Serializable]
public class PvPWeaponType {
	public string name;

	public List<PvPWeapon> weapons;
}
