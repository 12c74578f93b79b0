/*
 * Counts app launches in PlayerPrefs and uses a stored target launch number to decide when to
 * prompt for a store rating. The target is 3 by default, is pushed further out by "Maybe Later",
 * and becomes -1 for "Never" or after rating. Rate and share prompts are native dialogs through
 * NPBinding, and their callbacks match the pressed button by its label string. Each prompt and
 * answer is logged as a Unity Analytics custom event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using VoxelBusters.NativePlugins;

public class RateMeScript : MonoBehaviour
{
    /// <summary>
    /// TARGET is the first prompt launch. TARGET2 is how many launches "Maybe Later" adds.
    /// </summary>
    private const int TARGET = 3;
    private const int TARGET2 = 6;

    public GameObject rateButton;
    public GameObject shareButton;

    private string iOSURL = "itms-apps://itunes.apple.com/us/app/itunes-u/id1267999556?action=write-review";
    
    private string androidURL = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";

    /// <summary>
    /// Button labels double as identifiers in the callbacks, so renaming one changes which branch
    /// runs.
    /// </summary>
    private string[] buttonsShare = new string[] { 
		"Yes", 
		"No"
	}; 

	private string[] buttons = new string[] { 
		"Sure", 
		"Maybe Later",
		"Never"
	}; 

    // Start is called before the first frame update
    void Start()
    {
        // The incremented count is saved before anything else, so other code reading RATE_LAUNCHES
        // later sees this launch included.
        int launches = PlayerPrefs.GetInt("RATE_LAUNCHES", 0) + 1;
        int target = PlayerPrefs.GetInt("RATE_TARGET", TARGET);

        PlayerPrefs.SetInt("RATE_LAUNCHES", launches);

        // On the first launch the rate button is hidden. Since launches is 1 and the default
        // target is 3, no prompt fires either.
        if (launches == 1) //First time firing, warn about welcome label appearing
        {
            FindObjectOfType<MainMenuScript>().showWelcome();
            rateButton.SetActive(false);
        }

        // -1 is the "never ask again" marker written by never(). The share button is then shown
        // unless isValidForShare rejects the OS string.
        if(target == -1) //Never show rate button
        {
            rateButton.SetActive(false);
            shareButton.SetActive(isValidForShare());
        }
        else
        {
            // An exact match only. For example, after "Maybe Later" on launch 3 the target becomes
            // 9, and the prompt next fires on launch 9.
            if (launches == target)
            {
                StartCoroutine(showRateDialogDelayed());
            }

            // Only checked when the target is not -1.
            if(IconRemovalScript.hideIcons)
            {
                rateButton.SetActive(false);
                shareButton.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Returns false when the reported OS string contains API-26.
    /// </summary>
    private bool isValidForShare()
    {
        return !SystemInfo.operatingSystem.Contains("API-26");
    }

    public void ShareButtonClicked()
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("clicked", true);
        Analytics.CustomEvent("ShareDialog", d);
        NPBinding.UI.ShowAlertDialogWithMultipleButtons(@"Share App?",
                    @"Hi, it would be greatly appreciated if you would Share this App with your friends. Spreading the word helps the App grow and become even better!" +
                    "\nIf you are a free user then the next ad will be postponed by another 48 hours (once)." +
                    "\nThanks in advance! :)",
                    buttonsShare, MultipleButtonsAlertClosedShare);
    }

    private void MultipleButtonsAlertClosedShare(string _buttonPressed)
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("answer", _buttonPressed);
        Analytics.CustomEvent("ShareDialogAnswer", d);

        // The share reward is granted before the share sheet opens, so it does not depend on the
        // share being completed.
        if (_buttonPressed.Equals(buttonsShare[0])) // "Yes"
        {
            ShareSheet shareSheet	= new ShareSheet();
            shareSheet.Text			= "Playing Fortnite? Check out this awesome App!";
            shareSheet.URL			= "http://companion-app.example/";

            FindObjectOfType<AdControllerScript>().addShareReward();
            NPBinding.UI.SetPopoverPointAtLastTouchPosition();
			NPBinding.Sharing.ShowView(shareSheet, FinishedSharing);
        }
    }

    void FinishedSharing(eShareResult _result)
    {
        Debug.Log("Finished sharing");
    }

    public void RateButtonClicked()
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("clicked", true);
        d.Add("launches", PlayerPrefs.GetInt("RATE_LAUNCHES", 0));
        Analytics.CustomEvent("ShowRateDialog", d);
        showRateDialog();
    }

    private IEnumerator showRateDialogDelayed()
    {
        yield return new WaitForSeconds(2);

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("clicked", false);
        d.Add("launches", PlayerPrefs.GetInt("RATE_LAUNCHES", 0));
        Analytics.CustomEvent("ShowRateDialog", d);

        showRateDialog();
    }

    private void showRateDialog()
    {
        NPBinding.UI.ShowAlertDialogWithMultipleButtons(@"Rate App",
                    @"Hi, thanks for using the App! If you enjoy the App it would be very awesome of you to rate or review it. By rating the App you make it more visible to other players and every review is highly appreciated by us." 
                    + "\nThanks in advance! :)",
                    buttons, MultipleButtonsAlertClosed);
    }

    /// <summary>
    /// Compared against each label in turn. Any other string changes nothing but is still logged.
    /// </summary>
    private void MultipleButtonsAlertClosed(string _buttonPressed)
    {
        if(_buttonPressed.Equals(buttons[0])) // "Sure"
        {
            openLink();
        }
        if(_buttonPressed.Equals(buttons[1])) // "Maybe Later"
        {
            setLater();
        }
        if(_buttonPressed.Equals(buttons[2])) // "Never"
        {
            never();
        }

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("answer", _buttonPressed);
        Analytics.CustomEvent("RateDialogAnswer", d);
    }

    /// <summary>
    /// Moves the target TARGET2 launches past the current count. For example, at 3 launches it
    /// becomes 9.
    /// </summary>
    private void setLater()
    {
        int launches = PlayerPrefs.GetInt("RATE_LAUNCHES", 0);
        PlayerPrefs.SetInt("RATE_TARGET", launches + TARGET2);
    }

    private void never()
    {
        PlayerPrefs.SetInt("RATE_TARGET", -1);
        rateButton.SetActive(false);
    }

    /// <summary>
    /// Marks the prompt as done before leaving the app for the store page.
    /// </summary>
    private void openLink()
    {
        never();
        Application.OpenURL(getCorrectLink());
    }

    /// <summary>
    /// Any platform other than Android and iPhone also gets the Android link.
    /// </summary>
    private string getCorrectLink()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            return androidURL;
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return iOSURL;
        }
        else
        {
            //Override on default device
            return androidURL;
        }
    }
}
