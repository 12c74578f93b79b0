/*
 * Decides whether to show a server-supplied important message and remembers, per message id, that
 * the user dismissed it. showIfNeeded must run first, because it stores the message that
 * getURLText, openURL and dismiss read. A message is shown only if it has not been seen, is not
 * excluded for the running app version, and its mode matches the stored menu mode.
 */
using IngameDebugConsole;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ImportantMessageDialogScript : MonoBehaviour
{
    public TextMeshProUGUI message;
    public WhiteCat.Tween.Tweener tweener;

    private ImportantMessage im;

    /// <summary>
    /// The message id is appended, so each message has its own seen flag.
    /// </summary>
    private string KEY = "IM_MESSAGE_SEEN_ID_";

    public void showIfNeeded(ImportantMessage importantMessage)
    {
        im = importantMessage;
        bool hasSeen = PlayerPrefs.GetInt(KEY + im.id, 0) == 1;
        Debug.Log("IM Seen: " + hasSeen);
        if (hasSeen) return;

        // An excludeVersion of zero or one character is treated as absent.
        if(im.excludeVersion != null && im.excludeVersion.Length > 1 && im.excludeVersion.Equals(Application.version))
        {
            Debug.Log("Excluding due to version");
            return;
        }
        bool showByMode = false;
        if (im.mode.Equals("both"))
        {
            showByMode = true;
        }
        else
        {
            // If MENU_PVE was never stored it counts as 1, so "pve" messages show and "pvp" ones
            // do not; any other mode value never shows.
            bool pveCheck = PlayerPrefs.GetInt("MENU_PVE", 1) == 1;
            if (pveCheck && im.mode.Equals("pve"))
            {
                showByMode = true;
            }
            if (!pveCheck && im.mode.Equals("pvp"))
            {
                showByMode = true;
            }
        }
        Debug.Log("ShowByMode: " + showByMode);
        if (!showByMode) return;
        message.SetText(im.message + getURLText());
        tweener.enabled = true;

    }

    private string getURLText()
    {
        if (im.url != null && im.url.Length > 1) { return (" Tap message for more info."); }
        else { return (string.Empty); }
    }

    public void openURL()
    {
        if(im.url != null && im.url.Length > 1)
        {
            Application.OpenURL(im.url);
            dismiss();
        }
    }

    public void dismiss()
    {
        // The seen flag is written on dismissal, not on display, so a message that was never
        // dismissed shows again on the next showIfNeeded call.
        PlayerPrefs.SetInt(KEY + im.id, 1);
        tweener.enabled = true;
    }
}
