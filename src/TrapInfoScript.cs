/*
 * Fills one trap entry with its title, description and portrait from a TrapInformation; on click
 * it hands the same object to the scene's TrapInfoPanelScript for the detail view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrapInfoScript : MonoBehaviour
{

    public TextMeshProUGUI title;
    public TextMeshProUGUI text;
    public Image portrait;

    private TrapInformation trap;

    internal void init(TrapInformation trap)
    {
        this.trap = trap;

        title.SetText(trap.title);

        text.SetText(trap.description);

        if (IconRemovalScript.hideIcons) portrait.sprite = IconRemovalScript.GetRemovedIcon();
        else portrait.sprite = Resources.Load<Sprite>("Images/Traps/" + trap.img);
    }

    public void clicked()
    {
        FindObjectOfType<TrapInfoPanelScript>().init(trap);
    }
}
