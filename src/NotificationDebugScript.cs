/*
 * Keeps a rolling log of the last 20 notification events for display and reports whether the
 * sign-in and messaging token look usable. NotificationPanelScript adds entries through log and
 * passes the user id and token through userIdReceived and tokenReceived; each of these
 * re-evaluates the status text. Once both look valid, it sets up and reveals a debug topic toggle,
 * one time only. SendEmail opens a mail draft that carries the id, the token and a short platform,
 * version and supporter code.
 */
using IngameDebugConsole;
using MaterialUI;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Firebase.Auth;
using Firebase;
using Firebase.Messaging;

public class NotificationDebugScript : MonoBehaviour
{
    public TextMeshProUGUI infoText;
    public TextMeshProUGUI logText;
    public TopicPrefabScript debugTopic;

    private bool initTopic = false;
    private string userId = string.Empty;
    private string token = string.Empty;

    private List<string> entries = new List<string>();

    internal void log(string entry)
    {
        // At 20 entries the oldest is dropped before the new one is added, so the count never
        // exceeds 20.
        if (entries.Count == 20)
        {
            entries.RemoveAt(0);
        }
        entries.Add(entry);
        // The whole text is rebuilt from all entries on each call, one entry per line.
        string toUse = string.Empty;
        foreach (string e in entries)
        {
            toUse = toUse + e + "\n";
        }
        logText.SetText(toUse);
    }

    public void SendEmail()
    {
        string email = "support@companion.example";
        string subjectCode = generateSubjectCode();
        string subject = "Notification Help - Fortnite Companion (" + subjectCode + ")";
        // %0D%0A is a URL-encoded line break inside the mailto body.
        string body = "Please leave the following information intact:%0D%0A" + "User: " + userId + "%0D%0A" + "Token: " + token;
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private string generateSubjectCode()
    {
        bool android = RuntimePlatform.Android == Application.platform;
        string platformCode = android ? "A" : "I";
        string version = Application.version;
        int supLvl = IAPControllerScript.getSupporterLevel();
        string tempSup = IAPControllerScript.isTempSupporter() ? "t" : string.Empty;
        // Example: on Android, version "1.2", level 3 and a temporary supporter give "A-1.2-3t".
        // Every non-Android platform gets "I".
        return platformCode + "-" + version + "-" + supLvl + tempSup;
    }

    internal void userIdReceived(string userId)
    {
        this.userId = userId;
        updateInfo();
    }
    internal void tokenReceived(string token)
    {
        this.token = token;
        updateInfo();
    }
    private void updateInfo()
    {
        // A length above 2 is the only validity test. While the user id fails it, nothing is
        // shown, even after a token arrives.
        bool userOk = userId.Length > 2;
        bool tokenOk = token.Length > 2;
        if (userOk)
        {
            if (tokenOk)
            {
                infoText.SetText("UserID and Token seem valid. You can try and subscribe to the Debug topic, it will get a message at least once every 10 minutes. Make sure you have not disabled the App from receiving Notifications from your App Settings (In your OS).");
                // updateInfo runs on every id or token update, so this flag keeps the debug topic
                // from being set up more than once.
                if (!initTopic)
                {
                    debugTopic.init("DebugTopic", GameObject.FindObjectOfType<NotificationPanelScript>());
                    debugTopic.gameObject.SetActive(true);
                    initTopic = true;
                }
            }
            else
            {
                infoText.SetText("User seems valid but unable to obtain token for messaging... Try restarting.");
            }
        }
    }
}
