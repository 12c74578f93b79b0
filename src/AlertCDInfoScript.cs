/*
 * Shows the remaining counts and reset times of three cooldown kinds (regular, storm and group)
 * for the account saved under a PlayerPrefs key. ExternalRefresh and Clicked both read that key.
 * With no account they show a prompt; otherwise they ask the search script for a silent profile
 * lookup and reveal the static labels. The three Update methods each take a reset-time string and
 * a count, write them to their label pair, and stamp lastUpdate, which Clicked uses to allow at
 * most one manual refresh per minute.
 */
using System;
using TMPro;
using UnityEngine;

public class AlertCDInfoScript : MonoBehaviour
{
    public GameObject[] statics;
    public TextMeshProUGUI regularAlertCDs;
    public TextMeshProUGUI regularAlertTime;
    public TextMeshProUGUI stormsAlertCDs;
    public TextMeshProUGUI stormAlertTime;
    public TextMeshProUGUI groupAlertCDs;
    public TextMeshProUGUI groupAlertTime;
    public SSOPvESearchScript searchScript;

    /// <summary>
    /// Starts an hour in the past, so the first tap on the panel always passes the one-minute check
    /// in Clicked.
    /// </summary>
    private DateTime lastUpdate = DateTime.Now.AddHours(-1);


    public void ExternalRefresh(){
        var username = PlayerPrefs.GetString("MY_PVE_ACCOUNT", string.Empty);

        Debug.Log("External Refresh : " + username);

        // An empty name means no account is set, so the counts are blanked, each time label
        // becomes a tap prompt and the static labels are hidden.
        if(username.Length == 0){
            regularAlertCDs.SetText(string.Empty);
            regularAlertTime.SetText("Tap for Info");
            stormsAlertCDs.SetText(string.Empty);
            stormAlertTime.SetText("Tap for Info");
            groupAlertCDs.SetText(string.Empty);
            groupAlertTime.SetText("Tap for Info");
            foreach(var s in statics){
                s.SetActive(false);
            }
        }
        else
        {
            searchScript.searchProfileSilent(username);
            

            foreach(var s in statics){
                s.SetActive(true);
            }

        }

        
    }

    public void Clicked() {

        var username = PlayerPrefs.GetString("MY_PVE_ACCOUNT", string.Empty);
        if(username.Length == 0){
            FindObjectOfType<DialogPanelScript>().showPanel("Setting up My Account",
                "In order to automatically view cooldown information you need to set which account is yours. " + "\n"
                    + "\nDo so by using the Profile & Cooldowns feature, find your account and scroll to the bottom, tap the 'Set as My Account' button."
                    + "\n"
                    + "\nWhen your account is set the Cooldown information is refreshed when you open this view.\n"
                    + "\nThe cooldowns can be manually refreshed later by tapping the cooldown information.");
            return;
        }

        // True only when more than a minute has passed since lastUpdate. An update 40 seconds ago
        // gets the "already up to date" toast, while one 70 seconds ago starts a refresh.
        if ( DateTime.Now.AddMinutes(-1).CompareTo(lastUpdate) == 1){
            searchScript.searchProfileSilent(username);
            MaterialUI.ToastManager.Show("Refreshing Cooldowns...");
            foreach(var s in statics){
                s.SetActive(true);
            }
        }
        else {
            MaterialUI.ToastManager.Show("Cooldowns already up to date.");
        }

        

        

    }

    public void UpdateStormCD(string stormCdsStr, int stormCds){
        // A count of -1 marks unavailable data. Both labels read N/A and lastUpdate is left alone,
        // so a later manual refresh is not blocked.
        if(stormCds == -1){
            stormsAlertCDs.SetText("N/A");
            stormAlertTime.SetText("N/A");
        }
        else 
        {
            lastUpdate = DateTime.Now;
            stormsAlertCDs.SetText("" + stormCds);
            stormAlertTime.SetText(getTimeString(stormCdsStr));
        }
    }

    public void UpdateAlertCD(string next_alert_reset_at, int alert_cooldowns){
        if(alert_cooldowns == -1){
            regularAlertCDs.SetText("N/A");
            regularAlertTime.SetText("N/A");
        }
        else 
        {
            lastUpdate = DateTime.Now;
            regularAlertCDs.SetText("" + alert_cooldowns);
            regularAlertTime.SetText(getTimeString(next_alert_reset_at));
        }

    }

    public void UpdateGroupCD(string next_mega_alert_reset_at, int mega_alert_cooldowns){
        if(mega_alert_cooldowns == -1){
            groupAlertCDs.SetText("N/A");
            groupAlertTime.SetText("N/A");
        }
        else 
        {
            lastUpdate = DateTime.Now;
            groupAlertCDs.SetText("" + mega_alert_cooldowns);
            groupAlertTime.SetText(getTimeString(next_mega_alert_reset_at));
        }
    }



    /// <summary>
    /// "All cooldowns ready" and "--" both show "--". Any other value is parsed as a date and time,
    /// and its distance from now is rounded to one decimal: minutes below an hour, hours otherwise.
    /// For example, 45 minutes away gives "45 m" and 90 minutes gives "1.5 h".
    /// </summary>
    private string getTimeString(string cooldownStr){
        string stormTime = string.Empty;
        if(cooldownStr.Equals("All cooldowns ready") || cooldownStr.Equals("--")){
            stormTime = "--";
        }
        else 
        {
            var cDT = DateTime.Parse(cooldownStr);
            var dif = cDT.Subtract(DateTime.Now);
            if(dif.TotalHours < 1){
                stormTime = Math.Round(dif.TotalMinutes, 1) + " m";
            }
            else {
                stormTime = Math.Round(dif.TotalHours, 1) + " h";
            }
        }

        return stormTime;
    }
    
}
