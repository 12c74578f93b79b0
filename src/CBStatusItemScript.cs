using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One rarity of a hero in the detail panel's collection book bar: the rarity's colour with the
/// owned and booked marks, kept in PlayerPrefs as 1 or 0 under the hero's keys.
/// </summary>
public class CBStatusItemScript : MonoBehaviour
{
    public Image background;
    public Toggle ownedToggle;
    public Toggle bookedToggle;

    public void init(HeroSubClass hero, int rarity)
    {
        background.color = ColorResolveScript.getColorForRarity(rarity);
        bindMark(ownedToggle, hero.getOwnedKey(rarity));
        bindMark(bookedToggle, hero.getBookedKey(rarity));
    }

    /// <summary>
    /// Shows the stored mark and stores every later change; the listener is added after the
    /// toggle is set, so loading the mark writes nothing.
    /// </summary>
    internal static void bindMark(Toggle toggle, string key)
    {
        toggle.isOn = PlayerPrefs.GetInt(key, 0) == 1;
        toggle.onValueChanged.AddListener(value => PlayerPrefs.SetInt(key, value ? 1 : 0));
    }

    internal static bool isMarked(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }
}
