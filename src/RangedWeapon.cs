/// <summary>
/// Extends BaseWeapon with ranged-only stats such as fire rate, magazine size and ammo.
/// </summary>
[System.Serializable]
public class RangedWeapon : BaseWeapon {
	public double fireRate, reload;
	public string ammoType, special;
	public int magSize, range, headshotdamage, ammoConsumption;
}
