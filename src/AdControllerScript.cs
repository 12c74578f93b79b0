    /*
     * Schedules video ads around a cooldown deadline kept in PlayerPrefs as a date-time string,
     * and drives the ad dialog and the rewarded-ad box shown while that cooldown runs. Start
     * returns early when there are fewer than three launches, when the app is ad-free or a
     * temporary supporter, or when ads are unsupported. Otherwise it initializes the ads SDK,
     * seeds a first deadline and starts RewardAdControlLoop. The loop polls every 60 s while the
     * deadline is ahead and offers the rewarded ad; once the deadline passes it polls every 5 s
     * until ads are ready, opens the dialog and ends itself. The button handlers move the deadline
     * forward through addCooldownHours and restart the loop, and the purchase callbacks set
     * isAdFree, which makes a running loop exit at its next check.
     */
    using System.Collections;
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using UnityEngine.Advertisements;
    using UnityEngine.Analytics;
    using MaterialUI;

    public class AdControllerScript : MonoBehaviour
    {
        public AdControllerScript(){}

        /// <summary>
        /// nextAdText is the status line that isOnCD, Start and the purchase callbacks rewrite; the
        /// other four texts are filled by initDialog.
        /// </summary>
        public TextMeshProUGUI nextAdText, adDialogText, rewardAdText, regularButtonText, rewardButtonText;
        /// <summary>
        /// rewardBox is the rewarded-ad offer shown during cooldown, and adHint appears beside it
        /// while postponing is blocked; postponeButton is disabled and faded to half alpha in that
        /// same state.
        /// </summary>
        public GameObject postponeButton, rewardBox, adHint;
        private string gameId = "YOUR_UNITY_ADS_GAME_ID"; //go online get this
        /// <summary>
        /// Set from the adFree pref in Start or by a purchase callback; once true, the control loop
        /// stops and addShareReward does nothing.
        /// </summary>
        private bool isAdFree;
        /// <summary>
        /// Holds the deadline written by DateTime.ToString() in local time and read back with
        /// DateTime.Parse, so both sides use the current culture's format.
        /// </summary>
        private static string CD_KEY = "adCooldownDT";
        /// <summary>
        /// Counts regular ads left before postponing is allowed again: postponeAd sets it to 3,
        /// each showRegularAd lowers it by one, and a shown rewarded ad resets it to 0.
        /// </summary>
        private static string POSTPONE_KEY = "adPostpone";
        /// <summary>
        /// Expiry date string of the temporary supporter state, read here only to build display
        /// text.
        /// </summary>
        private static string TEMP_SUP_KEY = "TEMP_SUPP_DATE";
        /// <summary>
        /// Enabled both when the loop opens the dialog and when closeDialog closes it;
        /// showingDialog records which of the two is current.
        /// </summary>
        public WhiteCat.Tween.Tweener dialogTweener;
        private bool showingDialog;
        /// <summary>
        /// Handle to the running loop, kept so restartControlLoop can stop it before starting a new
        /// one.
        /// </summary>
        private Coroutine controlLoop;
        
        //Ad Variable Control
        private int REWARDED_HOURS = 6;
        /// <summary>
        /// These are defaults only; Start replaces them with the REWARD_HOURS and REGULAR_MINUTES
        /// prefs when those are stored.
        /// </summary>
        private int REGULAR_MINUTES = 60;

        /// <summary>
        /// Set to 1 once addShareReward has granted its one-time bonus.
        /// </summary>
        private string SHARE_KEY = "AD_SHARE_DONE";

        void Start()
        {
            adHint.SetActive(false);

            //Debugging 
            if(UnityEngine.Application.platform == RuntimePlatform.WindowsEditor) {
                // In the Windows editor the dialog texts are filled first, even if one of the
                // guards below returns early.
                initDialog();
            }

            //Load Vars
            REWARDED_HOURS = PlayerPrefs.GetInt("REWARD_HOURS", REWARDED_HOURS);
            REGULAR_MINUTES = PlayerPrefs.GetInt("REGULAR_MINUTES", REGULAR_MINUTES);


            rewardBox.SetActive(false);

            Log("Ad Start");

            // A missing value reads as 0, so new installs show no ads; when this guard returns, no
            // deadline is seeded and no loop is started.
            int RATE_LAUNCHES = PlayerPrefs.GetInt("RATE_LAUNCHES", 0);
            if(RATE_LAUNCHES < 3)
            {
                //Not ready for ads
                Log("Launches less than 3, no ads");
                nextAdText.SetText("No Ads are scheduled at this time.");
                return;
            }

            isAdFree = PlayerPrefs.GetInt("adFree", 0) == 1;
            if(isAdFree)
            {
                Log("Ad Free");
                nextAdText.SetText("App is Ad-Free.");
                return;
            }

            // Temporary supporters only see the expiry text; isAdFree stays false in this path.
            if(IAPControllerScript.isTempSupporter()) {
                Log("Temp Supporter");
                updateTempSupporterInfo();
                return;
            }

            if(Advertisement.isSupported)
            {
                Advertisement.Initialize(gameId);
            } else
            {
                Log("Ads Not Supported");
                nextAdText.SetText("Ads Not Supported");
                return;
            }

            initDialog();

            Log("Ad Init? " + Advertisement.isInitialized);

            //Get Cooldown from player prefs
            string cdMark = PlayerPrefs.GetString(CD_KEY, string.Empty);
            // The loop's isOnCD parses this key, so a deadline must exist before the loop starts;
            // the first one lies REWARDED_HOURS from now.
            if(cdMark.Length == 0)
            {
                Log("First Ad Run, Setting Cooldown");
                addCooldownHours(REWARDED_HOURS);
            }

            restartControlLoop();
        }

        /// <summary>
        /// True while the postpone counter is above zero.
        /// </summary>
        public bool isPostponed() {
            return PlayerPrefs.GetInt(POSTPONE_KEY, 0) > 0;
        }

        private void resetPostpone(){
            PlayerPrefs.SetInt(POSTPONE_KEY, 0);
            adHint.SetActive(false);
        }

        /// <summary>
        /// Lowers the counter by one and hides the hint when it reaches zero, e.g. 3 goes to 2, 1
        /// and then 0 after three regular ads.
        /// </summary>
        private void reducePostpone() {
            if(isPostponed()) {
                PlayerPrefs.SetInt(POSTPONE_KEY, PlayerPrefs.GetInt(POSTPONE_KEY, 0) -1);

                if(!isPostponed()) {
                    adHint.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Adds 30 minutes to the deadline, stacked onto a deadline still ahead, and blocks
        /// postponing for the next three regular ads. It also raises the lifetime POSTPONES_TOTAL
        /// count sent to analytics. The restart is needed because the loop ended itself when it
        /// opened the dialog.
        /// </summary>
        public void postponeAd()
        {
            //30 minutes
            addCooldownHours(0.5f);

            //Cant postpone for next 3 adshows
            PlayerPrefs.SetInt(POSTPONE_KEY, 3);

            int numPostpones = PlayerPrefs.GetInt("POSTPONES_TOTAL", 0);
            numPostpones++;
            PlayerPrefs.SetInt("POSTPONES_TOTAL", numPostpones);
            
            closeDialog();

            restartControlLoop();

            Analytics.CustomEvent("PostponeAd", new Dictionary<string, object>
                            {
                                { "postponesByUser", numPostpones }
                            });
        }

        /// <summary>
        /// Rebuilds all dialog texts from the current hour and minute values and the postpone
        /// state; with the defaults the buttons read "60 min" and "6 hrs".
        /// </summary>
        private void initDialog()
        {
            rewardAdText.SetText("Watch an Ad now and add " + REWARDED_HOURS + " hours to the Ad timer.");

            string postponeInfo = (isPostponed()) ? "-You can't postpone since you recently postponed an Ad." : "-If this is a bad time, you can postpone the Ad for 30 minutes.";

            adDialogText.SetText("A video Ad is ready to be watched, the video may contain sound so consider adjusting your volume.\n\n-Viewing a skippable Ad(5s) makes the App Ad-Free for "+REGULAR_MINUTES+" minutes.\n\n-Viewing a non-skippable Ad makes the App Ad-Free for "+ REWARDED_HOURS +" hours.\n\n" + postponeInfo +"\n\n-Becoming an App Supporter will make the App permanently Ad-Free (~$2).\n\nThanks for your understanding and support! :)");

            regularButtonText.SetText(REGULAR_MINUTES + " min");
            rewardButtonText.SetText(REWARDED_HOURS + " hrs");

            postponeButton.GetComponent<Button>().interactable = !isPostponed();
            postponeButton.GetComponent<CanvasGroup>().alpha = (isPostponed()) ? 0.5f : 1.0f;
        }

        private void Log(string message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Starts the control loop, ending the one still running, so only one ever runs.
        /// </summary>
        private void restartControlLoop()
        {
            if(controlLoop != null) StopCoroutine(controlLoop);
            controlLoop = StartCoroutine(RewardAdControlLoop());
        }

        /// <summary>
        /// Each pass calls isOnCD(true), which also refreshes nextAdText. The coroutine only ends
        /// when the app turns ad-free or the dialog opens; after that, a button handler must
        /// restart it.
        /// </summary>
        IEnumerator RewardAdControlLoop()
        {
            //4 Second Delay on first tick
            yield return new WaitForSeconds(4.0f);

            while(true)
            {
                //If ad free, break routine
                if(isAdFree){
                    Log("App turned Ad-Free, escaping Ad routine.");
                    yield break;
                }

                // While the deadline is ahead, the reward box is offered if it is hidden, or if
                // postponing is blocked and the hint is missing, and only when a rewarded ad is
                // ready.
                if(isOnCD(true))
                {
                    Log("Cooldown Active");

                    //If somehow it's dismissed / Postpone is used and it needs to pop up again
                    if(!rewardBox.activeInHierarchy || (isPostponed() && !adHint.activeInHierarchy))
                    {
                        //if Reward ad is ready, give option
                        if(Advertisement.IsReady(ADS_PLACEMENT))
                        {
                            rewardBox.SetActive(true);
                            // Rebuilds the parent layout at once so the newly shown box takes its
                            // space in the same frame.
                            LayoutRebuilder.ForceRebuildLayoutImmediate(rewardBox.transform.parent.GetComponent<RectTransform>());
                            Log("Reward Ready, Activting RewardBox");
                            if(isPostponed()) {
                                adHint.SetActive(true);
                            }
                        }
                    }

                    //Perform Cooldown WaitForSeconds
                    yield return new WaitForSeconds(60);
                } else
                {
                    //if ad & rewardAd is ready to show
                    if(Advertisement.IsReady(ADS_PLACEMENT) && Advertisement.IsReady())
                    {
                        Log("Ready to Show Ad, Showing Dialog");

                        //Disable Button of Postpone if not allowed
                        postponeButton.GetComponent<Button>().interactable = !isPostponed();
                        postponeButton.GetComponent<CanvasGroup>().alpha = (isPostponed()) ? 0.5f : 1.0f;

                        //Transition
                        dialogTweener.enabled = true;

                        // Marks the dialog as open so closeDialog runs the tweener again; the loop
                        // then ends.
                        showingDialog = true;

                        //End While Loop
                        yield break;
                    }

                    //Ad was not ready to show yet, Render continue wait
                    Log("Not ready to show ad yet... Init? "+ Advertisement.isInitialized);
                    yield return new WaitForSeconds(5);
                }
            }
        }

        /// <summary>
        /// Parses the stored deadline, writes a rounded countdown to nextAdText, and returns
        /// whether now is still before it. The log flag only controls logging; the text is always
        /// updated.
        /// </summary>
        private bool isOnCD(bool log)
        {
            string cdMark = PlayerPrefs.GetString(CD_KEY, null);
            DateTime cdTime = DateTime.Parse(cdMark);
            if(log)
            {
                Log("Cooldown Mark: " + cdMark);
            }

            bool onCD = DateTime.Now.CompareTo(cdTime) < 0;

            if(onCD)
            {
                TimeSpan timeLeft = cdTime.Subtract(DateTime.Now);

                // For example, 1 day 5 hours left shows "about 1 day.", and 3 days shows "about 3
                // days."
                int daysLeft = timeLeft.Days;
                if(daysLeft > 0)
                {
                    nextAdText.SetText("Next Ad in about " + daysLeft + " day" + ((daysLeft > 1) ? "s." : "."));
                } else {
                    double minutesLeft = timeLeft.TotalMinutes;
                    if(minutesLeft > 120) //120 Minutes == 2 hours
                    {
                        // Integer truncation: 210 minutes shows 3 hours and 179 minutes shows 2;
                        // 120 minutes or less falls through to a minute count such as "90
                        // minutes".
                        int hoursLeft = (int) (minutesLeft / 60);
                        nextAdText.SetText("Next Ad in about " + hoursLeft + " hours.");
                    } else
                    {
                        nextAdText.SetText("Next Ad in about " + (int)minutesLeft + " minutes.");
                    }
                }

            } else
            {
                nextAdText.SetText("Will attempt to load and show Ad any moment now.");
            }

            return onCD;
        }

        /// <summary>
        /// updateTempSupporterInfo runs before isAdFree is set, because it returns early once
        /// isAdFree is true and would then leave the old text. The flag is set in memory only, not
        /// in the adFree pref.
        /// </summary>
        public void TempProDone(bool restored)
        {
            if(restored) {
                ToastManager.Show("Restore Complete.");
            } else {
                ToastManager.Show("Purchase Complete.");
            }

            updateTempSupporterInfo();
            rewardBox.SetActive(false);
            isAdFree = true;
            closeDialog();
        }

        /// <summary>
        /// With no stored date it falls back to now; the "d" format prints the culture's short
        /// date.
        /// </summary>
        private void updateTempSupporterInfo()
        {
            if(isAdFree) { return; }

            string dateString = PlayerPrefs.GetString(TEMP_SUP_KEY, DateTime.Now.ToString());
            DateTime expDate = DateTime.Parse(dateString);

            nextAdText.SetText("App is Ad-Free until " + expDate.ToString("d"));
        }

        /// <summary>
        /// Unlike TempProDone, this stores adFree = 1 and saves it, so later launches stop at the
        /// ad-free check in Start.
        /// </summary>
        public void ProIAPDone(bool restored)
        {
            if(restored) {
                ToastManager.Show("Restore Complete.");
            } else {
                ToastManager.Show("Purchase Complete.");
            }

            nextAdText.SetText("App is Ad-Free.");
            rewardBox.SetActive(false);
            isAdFree = true;
            PlayerPrefs.SetInt("adFree", 1);
            PlayerPrefs.Save();
            closeDialog();
        }

        /// <summary>
        /// Placement used both to show the rewarded video and to decide, in the loop, whether the
        /// reward box and the dialog can be offered.
        /// </summary>
        private const string ADS_PLACEMENT = "rewardedVideo";

        /// <summary>
        /// The dialog closes even when no ad is ready; then the control loop starts again. The
        /// cooldown change waits for HandleShowResult.
        /// </summary>
        public void showRewardAd(bool prewatch)
        {
            closeDialog();

            if(Advertisement.IsReady(ADS_PLACEMENT))
            {
                // HandleShowResult receives the outcome, applies the matching deadline change and
                // restarts the loop.
                ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show(ADS_PLACEMENT, options);

                //Turn off Rewarded Ad Box
                rewardBox.SetActive(false);

                // Watching a rewarded ad clears the postpone block and its hint; prewatch only
                // feeds the analytics event.
                resetPostpone();

                Analytics.CustomEvent("RewardAdShown", new Dictionary<string, object>
                {
                    { "prewatch", prewatch }
                });
            }
            else
            {
                restartControlLoop();
            }
        }

        /// <summary>
        /// Does nothing unless the dialog is open, so every handler can call it whether or not the
        /// dialog is showing.
        /// </summary>
        private void closeDialog() {
            if(showingDialog) {
                dialogTweener.enabled = true;
                showingDialog = false;
            }
        }

        /// <summary>
        /// Shows the default placement with no result callback, so the deadline moves forward right
        /// away whatever the outcome. Analytics is sent before reducePostpone, so wasPostponed
        /// reflects the state before this ad.
        /// </summary>
        public void showRegularAd()
        {
            Advertisement.Show();
            closeDialog();
            
            // Converts minutes to hours: 60 gives 1.0 and 45 gives 0.75.
            addCooldownHours(REGULAR_MINUTES / 60.0);
            restartControlLoop();

            Analytics.CustomEvent("RegularAdShown", new Dictionary<string, object>
                {
                    { "wasPostponed", isPostponed() }
                });
            
            //reduce postpone counter
            reducePostpone();
        }

        /// <summary>
        /// A finished ad adds REWARDED_HOURS and a failed one adds 30 minutes. A skipped ad leaves
        /// the deadline as it is, so the restarted loop goes straight back to the dialog flow if
        /// the deadline has passed.
        /// </summary>
        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    addCooldownHours(REWARDED_HOURS);
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    addCooldownHours(0.5);
                    break;
            }

            //Resume Ad control loop
            restartControlLoop();
        }

        /// <summary>
        /// A one-time 48-hour bonus. No restart is made here; a running loop sees the new deadline
        /// on its next isOnCD call.
        /// </summary>
        public void addShareReward()
        {
            if(isAdFree)
            {
                return;
            }

            bool shareAdDone = PlayerPrefs.GetInt(SHARE_KEY, 0) == 1;

            //Only Run this once
            if(shareAdDone) {
                return;
            }

            addCooldownHours(48); //2 Days
            PlayerPrefs.SetInt(SHARE_KEY, 1);
        }

        /// <summary>
        /// Extends from the stored deadline if it is still ahead, and from now otherwise, with a
        /// missing key treated as now. For example, a deadline 2 h ahead plus 0.5 becomes 2.5 h
        /// ahead, while a past deadline plus 6 becomes now + 6 h. The closing isOnCD call refreshes
        /// the status text.
        /// </summary>
        private void addCooldownHours(double hours)
        {
            Log("Adding CD Hours: " + hours);
            string cdMark = PlayerPrefs.GetString(CD_KEY, DateTime.Now.ToString());

            //if cooldown is still active, add hours starting on that point
            DateTime cdTime = DateTime.Parse(cdMark);
            bool isInFuture = DateTime.Now.CompareTo(cdTime) < 0;
            DateTime newCooldown = (isInFuture) ? cdTime.AddHours(hours) : DateTime.Now.AddHours(hours);

            Log("New CD DT is: " + newCooldown.ToString());

            PlayerPrefs.SetString(CD_KEY, newCooldown.ToString());

            isOnCD(false);
        }
    }
