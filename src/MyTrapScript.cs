using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One rarity of a trap in My Traps: title, rarity colour and picture, with its owned and booked
/// marks.
/// </summary>
public class MyTrapScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Image portrait;
    public Image background;
    public Toggle ownedToggle;
    public Toggle bookedToggle;

    public void init(TrapInformation trap, int rarity)
    {
        title.SetText(trap.title);
        background.color = ColorResolveScript.getColorForRarity(rarity);
        if (IconRemovalScript.hideIcons) portrait.sprite = IconRemovalScript.GetRemovedIcon();
        else portrait.sprite = Resources.Load<Sprite>("Images/Traps/" + trap.img);
        CBStatusItemScript.bindMark(ownedToggle, trap.getOwnedKey(rarity));
        CBStatusItemScript.bindMark(bookedToggle, trap.getBookedKey(rarity));
    }
}
