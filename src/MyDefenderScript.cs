using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A defender category card: one row per rarity the category comes in, each with its owned and
/// booked marks. The toggle arrays are indexed by rarity; rarities the category lacks are hidden.
/// </summary>
public class MyDefenderScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Image portrait;
    public Toggle[] ownedToggles;
    public Toggle[] bookedToggles;

    public static string getOwnedKey(DefenderGroup group, int rarity)
    {
        return "DEFENDER_" + group.category + "_R-" + rarity + "_OWNED";
    }

    public static string getBookedKey(DefenderGroup group, int rarity)
    {
        return "DEFENDER_" + group.category + "_R-" + rarity + "_BOOKED";
    }

    public void init(DefenderGroup group)
    {
        title.SetText(group.category);
        portrait.sprite = SpriteResolver.GetSpriteOrUnknown("Images/Defenders/" + group.img);
        for (int r = 0; r < ownedToggles.Length; r++)
        {
            bool used = group.rarities.Contains(r);
            ownedToggles[r].transform.parent.gameObject.SetActive(used);
            if (used)
            {
                CBStatusItemScript.bindMark(ownedToggles[r], getOwnedKey(group, r));
                CBStatusItemScript.bindMark(bookedToggles[r], getBookedKey(group, r));
            }
        }
    }
}
