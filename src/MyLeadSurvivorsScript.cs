using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A lead survivor category card: one row per rarity a lead survivor comes in (uncommon to
/// legendary), each with its owned and booked marks. The toggle arrays are indexed by rarity.
/// </summary>
public class MyLeadSurvivorsScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Image portrait;
    public Toggle[] ownedToggles;
    public Toggle[] bookedToggles;

    public static readonly int[] RARITIES = { 1, 2, 3, 4 };

    public static string getOwnedKey(string category, int rarity)
    {
        return "LEAD_" + category + "_R-" + rarity + "_OWNED";
    }

    public static string getBookedKey(string category, int rarity)
    {
        return "LEAD_" + category + "_R-" + rarity + "_BOOKED";
    }

    public void init(string category, string singleName, string img)
    {
        title.SetText("Lead " + singleName);
        portrait.sprite = SpriteResolver.GetSpriteOrUnknown("Images/Survivors/" + img);
        for (int r = 0; r < ownedToggles.Length; r++)
        {
            bool used = System.Array.IndexOf(RARITIES, r) >= 0;
            ownedToggles[r].transform.parent.gameObject.SetActive(used);
            if (used)
            {
                CBStatusItemScript.bindMark(ownedToggles[r], getOwnedKey(category, r));
                CBStatusItemScript.bindMark(bookedToggles[r], getBookedKey(category, r));
            }
        }
    }
}
