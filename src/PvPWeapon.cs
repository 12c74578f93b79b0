/// <summary>
/// Plain serializable record holding one item's name, rarity, image reference and description.
/// </summary>
[System.Serializable]
public class PvPWeapon {
	/// <summary>
	/// Serializable stats record for one weapon, with no logic. Serializers bind these public
	/// fields by name. So renaming any field changes which data it receives, including the
	/// spellings spreaDownSight and recoilHorizonalGamepad.
	/// </summary>
	public string name;
    public string rarity;
    public double damage;
    public double fireRate;
    public int magSize;
    public int range;
    public double reload;
    public double impact;
    public double headshotDamage;
    public int envDamage;
    public double spreadBase;
    public double spreadSprint;
    public double spreadJump;
    public double spreaDownSight;
    public double spreadStandingStill;
    public double spreadCrouch;
    public double recoilHorizontal;
    public double recoilVertical;
    public double recoilHorizonalGamepad;
    public double recoilVerticalGamepad;
    public double recoilDownSight;
    public string img;
}
