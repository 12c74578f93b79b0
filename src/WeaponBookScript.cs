/*
 * Shows one weapon row with owned and booked toggles whose states are stored as 0/1 ints in
 * PlayerPrefs under keys the weapon supplies; init restores them and the changed handlers write
 * them back.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WeaponBookScript : MonoBehaviour
{
    public TextMeshProUGUI weaponName;
    public Toggle ownedToggle;
    public Toggle bookedToggle;
    public Image background;

    private string bookKey;
    private string ownedKey;

    public void init(BaseWeapon weapon)
    {
        bookKey = weapon.GetBookedKey();
        ownedKey = weapon.GetOwnedKey();

        if (weapon.source != null && weapon.source.Length > 0)
        {
            // A non-empty source is added on a second line in smaller black text using TMP
            // rich-text tags.
            weaponName.SetText(weapon.name + "\n<color=\"black\"><size=-16><font=\"Burbank Big Regular Black SDF\">" + weapon.source + "</font></size></color>");
        }
        else
        {
            weaponName.SetText(weapon.name);
        }

        int book = PlayerPrefs.GetInt(bookKey, 0);
        int own = PlayerPrefs.GetInt(ownedKey, 0);

        // Unique weapons hide the booked toggle; their saved booked value is read but never shown.
        if (weapon.unique)
        {
            bookedToggle.gameObject.SetActive(false);
        }
        else
        {
            bookedToggle.isOn = (book == 1);
        }
        ownedToggle.isOn = (own == 1);
        background.color = ColorResolveScript.getColorForRarity(weapon.rarity);
    }

    public void bookChanged()
    {
        bool canBook = bookedToggle.isOn;
        // PlayerPrefs.Save is not called here, so the value is written to disk only when prefs are
        // next saved or the application quits normally.
        PlayerPrefs.SetInt(bookKey, canBook ? 1 : 0);
    }

    public void ownedChanged()
    {
        bool canOwn = ownedToggle.isOn;
        PlayerPrefs.SetInt(ownedKey, canOwn ? 1 : 0);
    }

}
