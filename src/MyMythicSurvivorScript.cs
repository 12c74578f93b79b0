using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mythic lead category card: one row per mythic lead with its owned and booked marks. The card
/// has a fixed number of rows; rows past the category's leads are hidden.
/// </summary>
public class MyMythicSurvivorScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Image portrait;
    public TextMeshProUGUI[] leadNames;
    public Toggle[] ownedToggles;
    public Toggle[] bookedToggles;

    public const int RARITY = 5;

    public static string getOwnedKey(MythicLead lead)
    {
        return "LEAD_" + lead.name + "_R-" + RARITY + "_OWNED";
    }

    public static string getBookedKey(MythicLead lead)
    {
        return "LEAD_" + lead.name + "_R-" + RARITY + "_BOOKED";
    }

    public void init(MythicLeadGroup group)
    {
        title.SetText(group.category);
        portrait.sprite = SpriteResolver.GetSpriteOrUnknown("Images/Survivors/" + group.img);
        for (int i = 0; i < leadNames.Length; i++)
        {
            bool used = i < group.leaders.Count;
            leadNames[i].transform.parent.gameObject.SetActive(used);
            if (used)
            {
                MythicLead lead = group.leaders[i];
                leadNames[i].SetText(lead.name + " (" + lead.personality + ")");
                CBStatusItemScript.bindMark(ownedToggles[i], getOwnedKey(lead));
                CBStatusItemScript.bindMark(bookedToggles[i], getBookedKey(lead));
            }
        }
    }
}
