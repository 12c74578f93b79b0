/*
 * Shows a dialog by setting its title and body text, then enabling its tweener.
 */
using TMPro;
using UnityEngine;
using WhiteCat.Tween;

public class DialogPanelScript : MonoBehaviour
{
    public Tweener tweener;
    public TextMeshProUGUI title;
    public TextMeshProUGUI text;

    public void showPanel(string title, string text)
    {
        this.title.SetText(title);
        this.text.SetText(text);
        tweener.enabled = true;
    }
}
