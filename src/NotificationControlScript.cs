/*
 * Schedules a single local reminder to collect research points through the VoxelBusters
 * NativePlugins notification service. The PlayerPrefs key FIRST_NOTIF_CHECK starts at 1: the first
 * scheduling registers alert, badge and sound types and sets it to 0, and from then on Start
 * registers the types at every launch. Scheduling clears earlier notifications, so at most one
 * reminder from this script is pending. While enabled, the script listens to the plugin's static
 * events, which report a launch from a notification or a notification arriving while the app runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using System;

public class NotificationControlScript : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Registers at launch only after the first scheduling has stored 0.
        if(PlayerPrefs.GetInt("FIRST_NOTIF_CHECK", 1) == 0)
        {
            NPBinding.NotificationService.RegisterNotificationTypes((VoxelBusters.NativePlugins.NotificationType.Alert | VoxelBusters.NativePlugins.NotificationType.Badge | VoxelBusters.NativePlugins.NotificationType.Sound));
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void firstCheck()
    {

    }

    /// <summary>
    /// The argument is a delay in seconds, passed on as fireAfterSec. Example: 3600 fires one hour
    /// from now.
    /// </summary>
    public void ScheduleResearchAlarm(int hoursInSeconds)
    {
        if (PlayerPrefs.GetInt("FIRST_NOTIF_CHECK", 1) == 1)
        {
            NPBinding.NotificationService.RegisterNotificationTypes((VoxelBusters.NativePlugins.NotificationType.Alert | VoxelBusters.NativePlugins.NotificationType.Badge | VoxelBusters.NativePlugins.NotificationType.Sound));
            // Saved at once, so the flag survives even if the app is closed without a normal save.
            PlayerPrefs.SetInt("FIRST_NOTIF_CHECK", 0);
            PlayerPrefs.Save();
        }

        //Clear out any existing Notifications, only want one to be used
        NPBinding.NotificationService.ClearNotifications();
        // A repeat interval of NONE makes the reminder fire once.
        ScheduleLocalNotification(CreateNotification(hoursInSeconds, VoxelBusters.NativePlugins.eNotificationRepeatInterval.NONE));
        NPBinding.UI.ShowAlertDialogWithSingleButton("Notification Scheduled", "A notification for Research Collection has been created, any previous notifications are cleared.", "Ok", null);

    }

    CrossPlatformNotification CreateNotification(long _fireAfterSec, eNotificationRepeatInterval _repeatInterval)
    {
        // Setup Sample JSON data structure
        IDictionary _userInfo = new Dictionary<string, string>();
        _userInfo["data"] = "custom data";

        // Setup iOS custom properties
        CrossPlatformNotification.iOSSpecificProperties _iOSProperties            = new CrossPlatformNotification.iOSSpecificProperties();
        _iOSProperties.HasAction        = true;
        _iOSProperties.AlertAction        = "alert action";

        // Setup Android custom properties
        CrossPlatformNotification.AndroidSpecificProperties _androidProperties    = new CrossPlatformNotification.AndroidSpecificProperties();
        _androidProperties.ContentTitle = "Fortnite Research Points Due";
        _androidProperties.TickerText   = "";
        _androidProperties.LargeIcon = "iconandroid.png";

        // Finally create notification
        var _notification    = new CrossPlatformNotification();
        _notification.AlertBody        = "Time to collect Fortnite Research Points";
        // The fire time is local device time plus the delay.
        _notification.FireDate        = System.DateTime.Now.AddSeconds(_fireAfterSec);
        _notification.RepeatInterval    = _repeatInterval;
        _notification.SoundName      = "Notification.mp3";
        _notification.UserInfo        = _userInfo;
        _notification.iOSProperties        = _iOSProperties;
        _notification.AndroidProperties    = _androidProperties;
        
        return _notification;
    }


    #region Plugin API functions

    // Schedules notification to receive after some delay
    string ScheduleLocalNotification(CrossPlatformNotification _notification)
    {
        return NPBinding.NotificationService.ScheduleLocalNotification(_notification);
    }
    #endregion

    #region Event listeners

    /// <summary>
    /// Subscribing on enable and unsubscribing on disable keeps the handlers from staying attached
    /// to the static events after this object is disabled or destroyed.
    /// </summary>
    protected void OnEnable()
    {
        VoxelBusters.NativePlugins.NotificationService.DidLaunchWithLocalNotificationEvent  += DidLaunchWithLocalNotificationEvent;
        VoxelBusters.NativePlugins.NotificationService.DidReceiveLocalNotificationEvent     += DidReceiveLocalNotificationEvent;
    }

    protected void OnDisable()
    {
        VoxelBusters.NativePlugins.NotificationService.DidLaunchWithLocalNotificationEvent -= DidLaunchWithLocalNotificationEvent;
        VoxelBusters.NativePlugins.NotificationService.DidReceiveLocalNotificationEvent    -= DidReceiveLocalNotificationEvent;
    }


    // Called when users taps on local notification / application icon that resides in footer of screen
    private void DidLaunchWithLocalNotificationEvent(CrossPlatformNotification _notification)
    {
        print("Application did launch with local notification.");
    }

    // Called when application is running and receives local notification
    private void DidReceiveLocalNotificationEvent(CrossPlatformNotification _notification)
    {
        // Shows an in-app dialog when the reminder arrives while the app is in use.
        NPBinding.UI.ShowAlertDialogWithSingleButton("Research Points Due", "It is time to collect your Research Points in game.", "Ok", null);
        print("Application received local notification.");
    }
    #endregion
}
