/*
 * Unlike the other tests, these load the Main scene inside the test process and drive it frame by
 * frame with Runtime.Frame and Runtime.Run. App points the environment variables at a HostRun's
 * data folder and web server, reloads PlayerPrefs, subscribes to Runtime.Shown and loads the
 * scene, in that order. Because environment variables are process-wide and Runtime and PlayerPrefs
 * are used through static calls, the collection disables parallel runs so two tests never share
 * that state.
 */
using System;
using System.Collections.Generic;
using Firebase.Messaging;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

[CollectionDefinition("in-process", DisableParallelization = true)]
public class InProcessCollection { }

/// <summary>The Main scene run inside the test process, for what only a test's own call can do:
/// act within one frame, report a purchase, deliver a push message.</summary>
[Collection("in-process")]
public class InProcessTests
{
    sealed class App : IDisposable
    {
        public readonly HostRun Host = new HostRun();
        public readonly List<string> Shown = new List<string>();

        public App(string prefs = null)
        {
            // Prefs are written before APP_DATA_DIR is set and PlayerPrefs.Reload runs, so the
            // scene starts from them.
            if (prefs != null) Host.Prefs(prefs);
            Environment.SetEnvironmentVariable("APP_DATA_DIR", Host.DataDir);
            Environment.SetEnvironmentVariable("APP_WEB_BASE", Host.WebBase);
            PlayerPrefs.Reload();
            // Shown records every string Runtime.Shown passes, such as toasts, and Dispose removes
            // the handler so later scenes don't add to this list.
            Runtime.Shown += Shown.Add;
            Scenes.Register();
            Runtime.LoadScene("Main");
        }

        public void Dispose()
        {
            Runtime.Shown -= Shown.Add;
            Host.Dispose();
        }
    }

    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    [Fact]
    public void OpeningTheNewsWhileTheAutomaticLoadRunsListsEachArticleOnce()
    {
        using var app = new App();
        // One frame lets the scene's own news load begin, so openAndLoad overlaps it, and the
        // counts of one each show that no article was added twice.
        Runtime.Frame(1f / 30f);
        var news = Find<NewsControllerScript>();
        news.openAndLoad();
        Runtime.Run(0.5f);
        Assert.Equal(1, news.ytContent.transform.childCount);
        Assert.Equal(1, news.announceContent.transform.childCount);
    }

    [Fact]
    public void APurchaseReportedByTheStoreRaisesTheLevelMakesTheAppAdFreeAndUnlocksTopics()
    {
        using var app = new App("{\"RATE_LAUNCHES\":5,\"RATE_TARGET\":-1}");
        Runtime.Run(1.5f);
        // The store first records an epic supporter purchase, then the restore hands it to the
        // app, which should raise SLEVEL to 3 and turn off ads.
        Billing.ReportPurchaseForTest(IAPControllerScript.SUPPORTER_EPIC_ID);
        Find<IAPControllerScript>().RestoreCompletedTransactions();
        Runtime.Run(0.5f);
        Assert.Equal(3, PlayerPrefs.GetInt("SLEVEL"));
        Assert.Equal(1, PlayerPrefs.GetInt("adFree"));
        Assert.Contains("Toast: Restore Complete.", app.Shown);
        Assert.StartsWith("Your supporter level is Epic", Find<IAPControllerScript>().supportDescText.text);
        Assert.Equal("App is Ad-Free.", Find<AdControllerScript>().nextAdText.text);
        var push = Find<NotificationPanelScript>();
        // At this level the lower mission topics unlock while the higher ones stay locked.
        Assert.False(push.lockLowMissions.activeSelf);
        Assert.True(push.lockHighMissions.activeSelf);
    }

    [Fact]
    public void APushedMessageShowsAsAToast()
    {
        using var app = new App("{\"SLEVEL\":2}");
        Runtime.Run(1.5f);
        // The checks follow with no frame run in between, so delivery must reach the toast and the
        // log within this call.
        FirebaseMessaging.Deliver("New vBucks mission in Stonewood!");
        Assert.Contains("Toast: New vBucks mission in Stonewood!", app.Shown);
        Assert.Contains("New Message: New vBucks mission in Stonewood!", Find<NotificationDebugScript>().logText.text);
    }
}
