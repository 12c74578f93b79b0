/// <summary>
/// A BaseWeapon with an added attacks-per-second rate.
/// </summary>
[System.Serializable]
public class MeleeWeapon : BaseWeapon
{
    public double attacksPerSec;
}
