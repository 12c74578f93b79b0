/*
 * Manages push-notification topic subscriptions through Firebase according to supporter level. On
 * Start, refreshStatus reads the supporter level and the temporary-supporter flag and toggles the
 * status and lock objects for each topic group. A qualified user is then signed in anonymously and
 * messaging events are hooked; a user who used notifications before but no longer qualifies is
 * signed in and unsubscribed from every topic. setupPanels builds one topic toggle per name in the
 * five topic lists, and each toggle calls back into subscribe. subscribe updates Firebase, a
 * per-topic preference and the debug log.
 */
using IngameDebugConsole;
using Firebase.Messaging;
using System;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Auth;
using Firebase;
using Firebase.Extensions;

public class NotificationPanelScript : MonoBehaviour
{
    public GameObject llamaOK, llamaNO, alertsHighOK, alertsHighNO, alertsLowOK, alertsLowNO, authOK, authNO, tokenOK, tokenNO, topicPrefab, llamaTopics, missionLowTopics, missionHighTopics, missionStormTopics, missionGroupTopics, infoPanel, lockLlamas, lockLowMissions, lockHighMissions, lockStormMissions, lockGroupMissions, baseContent;
    public NotificationDebugScript debugScript;

    /// <summary>
    /// setupPanels runs its body only once, so opening the panel again does not duplicate the
    /// toggles.
    /// </summary>
    private bool setupDone = false;

    /// <summary>
    /// Topic names are used as they are in the /topics/ path and in the SUB_ preference key, so
    /// renaming one leaves subscriptions and preferences under the old name.
    /// </summary>
    private string[] topicsLlama = { "LlamaFreebie", "LlamaLegTruck", "LlamaLegStash", "LlamaSuperHero", "LlamaSuperPeople", "LlamaSuperRanged", "LlamaSuperMelee", "LlamaUpgBundle" ,"LlamaSmorgas" };

    private string[] topicsLowMissions = { "VBucksStonewood", "VBucksPlankerton", "MiniLlama", "LightningBottle", "PureRain", "HeroRare", "HeroUncommon", "SchematicEpic", "SchematicRare", "SchematicUncommon", "PerkUpUncommon", "PerkUpRare" };
    private string[] topicsHighMissions = { "VBucksCanny", "VBucksTwine", "TransformKeyLegendary", "TransformKeyEpic", "HeroLegendary", "HeroEpic", "SurvivorLegendary", "SurvivorEpic", "SchematicLegendary", "StormShard", "EyeOfTheStorm", "PerkUpEpic", "PerkUpLegendary" };
    private string[] topicsStormMissions = { "StormRain36Canny", "StormRain36Twine", "StormRain18", "StormRain10", "StormBottle18", "StormBottle10", "StormShard5", "StormEye10", "StormEye5", "StormPerkUpUncommon", "StormPerkUpRare", "StormPerkUpEpic", "StormPerkUpLegendary" };
    private string[] topicsGroupMissions = { "GroupPerkUpUncommon", "GroupPerkUpRare", "GroupPerkUpEpic", "GroupPerkUpLegendary", "GroupSurvXPTwine", "GroupSurvXPCanny", "GroupHeroXPTwine", "GroupHeroXPCanny", "GroupSchXPTwine", "GroupSchXPCanny" };

    /// <summary>
    /// This is set to 1 while the user qualifies, so refreshStatus unsubscribes only users who
    /// actually had the feature.
    /// </summary>
    private string USED_NOTIF_KEY = "USED_NOTIFICATIONS";

    private void Start()
    {
        refreshStatus();
    }

    public void setupPanels()
    {
        if (setupDone) { return; }
        setupDone = true;
        Debug.Log("Setting Up Notif Panels");
        foreach (string s in topicsLlama)
        {
            GameObject prefab = Instantiate(topicPrefab);
            TopicPrefabScript script = prefab.GetComponent<TopicPrefabScript>();
            script.init(s, this);
            prefab.transform.SetParent(llamaTopics.transform, false);
        }
        // Each toggle row counts 90 units plus 110 for the frame. For example, 9 llama topics give
        // 110 + 810 = 920, at a width of 1010.
        int prefabHeightMissions = 90;

        llamaTopics.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1010, 110 + prefabHeightMissions * topicsLlama.Length);

        foreach (string s in topicsLowMissions)
        {
            GameObject prefab = Instantiate(topicPrefab);
            TopicPrefabScript script = prefab.GetComponent<TopicPrefabScript>();
            script.init(s, this);
            prefab.transform.SetParent(missionLowTopics.transform, false);
        }
        missionLowTopics.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1010, 110 + prefabHeightMissions * topicsLowMissions.Length);

        foreach (string s in topicsHighMissions)
        {
            GameObject prefab = Instantiate(topicPrefab);
            TopicPrefabScript script = prefab.GetComponent<TopicPrefabScript>();
            script.init(s, this);
            prefab.transform.SetParent(missionHighTopics.transform, false);
        }
        lockHighMissions.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1010, 110 + prefabHeightMissions * topicsHighMissions.Length);

        foreach (string s in topicsStormMissions)
        {
            GameObject prefab = Instantiate(topicPrefab);
            TopicPrefabScript script = prefab.GetComponent<TopicPrefabScript>();
            script.init(s, this);
            prefab.transform.SetParent(missionStormTopics.transform, false);
        }
        lockStormMissions.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1010, 110 + prefabHeightMissions * topicsStormMissions.Length);

        foreach (string s in topicsGroupMissions)
        {
            GameObject prefab = Instantiate(topicPrefab);
            TopicPrefabScript script = prefab.GetComponent<TopicPrefabScript>();
            script.init(s, this);
            prefab.transform.SetParent(missionGroupTopics.transform, false);
        }
        lockGroupMissions.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1010, 110 + prefabHeightMissions * topicsGroupMissions.Length);
        // The base content height is adjusted after every frame is sized, and the forced rebuild
        // applies the new sizes immediately.
        SizeHelper.AdjustHeight(baseContent);
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(baseContent.GetComponent<RectTransform>());
    }

    public void showWhatWhy()
    {
        FindObjectOfType<DialogPanelScript>().showPanel("Notification Feature", "The notification feature uses external servers to track when new Llamas or Mission Alerts appear in the game.\nIf you are a supporter you can choose which Llamas or Mission Rewards you want to be notified about.\nSince the servers cost money to run, only supporters can use this feature at this time.\nExample: When there is a new vBucks mission in Stonewood and you are subscribed to vBucks - Stonewood thenthe server will send a Push Notification to your device alerting you of the new mission, regardless of if the App is currently running.\nYour device will need to have an active internet connection to receive the notification, the notification will live for 4 hours, in case you don't have internet at the moment the new mission appears (that way you will still get it once your internet connection is established).\nIf you encounter an error, or if you are having trouble using the feature, contact us via the Help button.");
    }

    public void subscribe(bool sub, string topicName)
    {
        if (sub)
        {
            Debug.Log("Subscribing: " + topicName);
            FirebaseMessaging.Subscribe("/topics/" + topicName);
            // The SUB_ flag records the user's choice; unsubscribing sets it to 0 instead of
            // deleting it.
            PlayerPrefs.SetInt("SUB_" + topicName, 1);
            debugScript.log("Subscribing to: " + topicName);
        }
        else
        {
            Debug.Log("Un-Subscribing: " + topicName);
            FirebaseMessaging.Unsubscribe("/topics/" + topicName);
            PlayerPrefs.SetInt("SUB_" + topicName, 0);
            debugScript.log("Unsubscribing to: " + topicName);
        }
    }

    public void refreshStatus()
    {
        int supLvl = IAPControllerScript.getSupporterLevel();
        bool temp = IAPControllerScript.isTempSupporter();
        // Example: level 3 without the temporary flag unlocks llamas and low alerts but keeps high
        // alerts locked; the temporary flag unlocks all three.
        bool llamasOk = temp || supLvl > 1; //lvl 2+
        bool alertsLow = temp || supLvl > 2; //lvl 3+
        bool alertsHigh = temp || supLvl > 3; //lvl 4+
        llamaOK.SetActive(llamasOk);
        llamaNO.SetActive(!llamasOk);
        lockLlamas.SetActive(!llamasOk);
        alertsLowOK.SetActive(alertsLow);
        alertsLowNO.SetActive(!alertsLow);
        alertsHighOK.SetActive(alertsHigh);
        alertsHighNO.SetActive(!alertsHigh);
        lockLowMissions.SetActive(!alertsLow);
        // The storm lock follows the llama tier, and the group lock follows the high-alert tier.
        lockStormMissions.SetActive(!llamasOk);
        lockHighMissions.SetActive(!alertsHigh);
        lockGroupMissions.SetActive(!alertsHigh);
        if (llamasOk)
        {
            // A qualified user signs in again on every refresh and is marked as having used the
            // feature.
            initFirebase();
            PlayerPrefs.SetInt(USED_NOTIF_KEY, 1);
        }
        else
        {
            bool usedBefore = PlayerPrefs.GetInt(USED_NOTIF_KEY, 0) == 1;
            if (usedBefore)
            {
                initFirebase();
                // unsubcribeAll runs right away; it does not wait for the sign-in started on the
                // line above.
                unsubcribeAll();
            }
        }
        // The info panel explaining the supporter requirement shows only to users who do not
        // qualify.
        infoPanel.SetActive(!llamasOk);
    }

    /// <summary>
    /// Every topic list is unsubscribed.
    /// </summary>
    private void unsubcribeAll()
    {
        foreach (String s in topicsLlama)
        {
            subscribe(false, s);
        }
        foreach (String s in topicsLowMissions)
        {
            subscribe(false, s);
        }
        foreach (String s in topicsHighMissions)
        {
            subscribe(false, s);
        }
        foreach (String s in topicsStormMissions)
        {
            subscribe(false, s);
        }
        foreach (String s in topicsGroupMissions)
        {
            subscribe(false, s);
        }
        debugScript.log("No longer a Supporter, Unsubcribed from all Topics.");
        // Clearing the flag makes later refreshes for a non-supporter skip the unsubscribe pass.
        PlayerPrefs.SetInt(USED_NOTIF_KEY, 0);
    }

    private void initFirebase()
    {
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        // The callback touches scene objects, so it runs on the main Unity thread.
        auth.SignInAnonymouslyAsync().ContinueWithOnMainThread(task =>
        {
            // A canceled or faulted sign-in only logs and returns, so the auth indicators stay as
            // they were and messaging is not hooked.
            if (task.IsCanceled)
            {
                debugScript.log("SignInAnonymouslyAsync was canceled.");
                return;
            }
            if (task.IsFaulted)
            {
                debugScript.log("SignInAnonymouslyAsync encountered an error: " + task.Exception);
                return;
            }

            Firebase.Auth.FirebaseUser newUser = task.Result;
            debugScript.log("User signed in successfully: " + newUser.UserId + ")");
            debugScript.userIdReceived(newUser.UserId);
            authOK.SetActive(true);
            authNO.SetActive(false);
            // Message handlers are attached only after a successful sign-in.
            setupMessaging();
            return;
        });
    }
    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        debugScript.tokenReceived(token.Token);
        tokenOK.SetActive(true);
        tokenNO.SetActive(false);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        string message = string.Empty;
        // TryGetValue leaves message null when the key is missing, so the check below ignores both
        // missing and empty messages.
        e.Message.Data.TryGetValue("message", out message);
        if (message != null && message.Length > 0)
        {
            debugScript.log("New Message: " + message);
            // The message shows as a toast for 4 seconds.
            MaterialUI.ToastManager.Show(message, 4f);
        }
    }

    private void setupMessaging()
    {
        // A new token reaches the debug script and the token indicators through OnTokenReceived.
        Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
        Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
    }
}
