/*
 * Shows an update prompt with the current and latest versions and the patch notes, and handles its
 * three buttons. Each button enables the tweener, then either stores its choice or opens the store
 * page for the platform. Each also sends an "UpdateDialog" analytics event with the action name.
 * ShowDialog must run first so SkipVersion knows which version to skip.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;

public class UpdateDialogScript : MonoBehaviour
{

    public TextMeshProUGUI initText;
    public TextMeshProUGUI patchNotes;
    public TextMeshProUGUI storeButtonText;
    public WhiteCat.Tween.Tweener tweener;

    private string latest;
    private string iOSURL = "itms-apps://itunes.apple.com/us/app/itunes-u/idYOUR_IOS_APP_ID";
    private string androidURL = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";

    public void ShowDialog(string version, string latest, string patchNotes)
    {
        this.latest = latest;
        initText.SetText("You are using version: " + version + "\nLatest version is: " + latest);
        this.patchNotes.SetText("Latest Patch Notes:\n" + patchNotes);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            storeButtonText.SetText("View in the App Store");
        } else
        {
            storeButtonText.SetText("View in Google Play");
        }
        tweener.enabled = true;
    }

    public void SkipVersion()
    {
        // The key carries the version; for example, latest "2.1" gives "SKIP_VERSION_2.1", so a
        // skip does not cover any later release.
        PlayerPrefs.SetInt("SKIP_VERSION_" + latest, 1);
        tweener.enabled = true;
        string customEvent = "UpdateDialog";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("action", "skip");
        Analytics.CustomEvent(customEvent, parameters);
    }

    public void GoToStore()
    {
        // iPhone players get the iOS store link, and every other platform gets the Android one.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(iOSURL);
        }
        else
        {
            Application.OpenURL(androidURL);
        }
        tweener.enabled = true;
        string customEvent = "UpdateDialog";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("action", "view");
        Analytics.CustomEvent(customEvent, parameters);
    }

    public void NeverShow()
    {
        tweener.enabled = true;
        // Unlike the skip choice, this flag is written to disk at once with PlayerPrefs.Save.
        PlayerPrefs.SetInt("NEVER_SHOW_UPDATE", 1);
        PlayerPrefs.Save();
        string customEvent = "UpdateDialog";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("action", "never");
        Analytics.CustomEvent(customEvent, parameters);
    }
}
