using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The survivors of one rarity (index 0 common to 4 legendary): the rarity's colour with its owned
/// and booked marks.
/// </summary>
public class MySurvivorsScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Image background;
    public Toggle ownedToggle;
    public Toggle bookedToggle;

    public static string getOwnedKey(int rarity)
    {
        return "SURVIVOR_R-" + rarity + "_OWNED";
    }

    public static string getBookedKey(int rarity)
    {
        return "SURVIVOR_R-" + rarity + "_BOOKED";
    }

    public void init(int index)
    {
        title.SetText(ColorResolveScript.getRarityForRarityInt(index) + " Survivors");
        background.color = ColorResolveScript.getColorForRarity(index);
        CBStatusItemScript.bindMark(ownedToggle, getOwnedKey(index));
        CBStatusItemScript.bindMark(bookedToggle, getBookedKey(index));
    }
}
