/*
 * Runs the news, push topic, supporter purchase, ad, image cache and promo features inside
 * HostRun. The tests check printed screen changes, opened links, the host's error log and stored
 * preferences. Several tests run the host more than once to see what persists: the news badge,
 * topic subscriptions after the supporter level drops, and ad timing. Between runs the stored
 * preferences file is rewritten through Prefs. The Replace patterns must match the spacing the app
 * writes, such as "\"SLEVEL\": 2", which differs from the compact JSON handed to Prefs.
 */
using static HostRun;
using System.IO;
using Xunit;

/// <summary>Jobs 37 to 42: news, push topics, supporter purchases, ads, the image cache and the
/// emote app promo, run in the host as a user would.</summary>
public class ServicesTests
{
    [Fact]
    public void NewsIsSortedIntoItsListsMarkedNewOnceAndOpensArticles()
    {
        using var host = new HostRun();
        var first = host.Run("call NewsControllerScript.openAndLoad", "call NewsPrefabScript#1.clicked");
        // The badge must appear before "ready" in the first run. The second run on the same data
        // must not show it, so an item is marked new only once.
        Assert.Contains("+ Canvas/NewsBadge \"NEW\"", first.Substring(0, first.IndexOf("ready")));
        Assert.Contains("+ Canvas/News/logText \"Found 4 news.\"", first);
        Assert.Contains("+ Canvas/News/announceContent/Article/title \"Patch notes v9\"", first);
        Assert.Contains("+ Canvas/News/ytContent/Article/title \"Weekly highlights\"", first);
        // Clicking NewsPrefabScript#1 opens that article's link through OpenURL.
        Assert.Contains("> OpenURL: https://www.forum.example/t/traps", first);
        var second = host.Run();
        Assert.DoesNotContain("NewsBadge", second);
    }

    [Fact]
    public void PushTopicsFollowTheSupporterLevelAndAreUnsubscribedWhenSupportEnds()
    {
        using var host = new HostRun();
        // Without a supporter level the panel shows the locked marker and the info panel.
        // showWhatWhy opens the explanation dialog.
        var locked = host.Run("show NotificationPanelScript", "call NotificationPanelScript.showWhatWhy");
        Assert.Contains("llamaNO\n", locked);
        Assert.Contains("infoPanel\n", locked);
        Assert.Contains("+ Canvas/Dialog/title \"Notification Feature\"", locked);

        host.Prefs("{\"SLEVEL\":2}");
        // SLEVEL 2 unlocks the panel. Toggling topic prefabs 0 and 40 subscribes their topics,
        // which the host records in Errors rather than in the output.
        var supporter = host.Run("show NotificationPanelScript", "call NotificationPanelScript.setupPanels", "set TopicPrefabScript#0.subscribeToggle on", "set TopicPrefabScript#40.subscribeToggle on", "call NotificationDebugScript.SendEmail");
        var panel = After(supporter.Substring(0, supporter.IndexOf("$ call")), "show");
        Assert.Contains("llamaOK\n  alertsHighNO\n  alertsLowNO\n  authOK\n  tokenOK\n", panel);
        // At level 2 the storm mission lock is gone while the low mission lock stays.
        Assert.DoesNotContain("lockStormMissions", panel);
        Assert.Contains("lockLowMissions", panel);
        Assert.Contains("Firebase subscribed: /topics/LlamaFreebie", host.Errors);
        Assert.Contains("Firebase subscribed: /topics/StormShard5", host.Errors);
        // The support mail carries the app version tag, the user id and the token. The regex
        // escapes the question mark and the parentheses so they match literally.
        Assert.Matches("> OpenURL: mailto:support@companion.example\\?subject=Notification Help - Fortnite Companion \\(A-1.9.0-2\\)&body=.*User: local-[0-9a-f]+%0D%0AToken: token-local-", supporter);

        // Lowering the stored level to 1 makes the next plain run unsubscribe topics, including
        // one this test never toggled. It also resets their SUB_ flags and USED_NOTIFICATIONS to
        // 0.
        host.Prefs(File.ReadAllText(Path.Combine(host.DataDir, "playerprefs.json")).Replace("\"SLEVEL\": 2", "\"SLEVEL\": 1"));
        host.Run();
        Assert.Contains("Firebase unsubscribed: /topics/StormShard5", host.Errors);
        Assert.Contains("Firebase unsubscribed: /topics/GroupSchXPCanny", host.Errors);
        Assert.Equal("0", host.Pref("SUB_StormShard5"));
        Assert.Equal("0", host.Pref("USED_NOTIFICATIONS"));
    }

    [Fact]
    public void SupporterProductsAreListedAndBuyingOrRestoringEndsUnpaid()
    {
        using var host = new HostRun();
        // Neither buying nor restoring completes in the host, so no supporter level or ad-free
        // flag may be stored afterwards.
        var output = host.Run("show IAPControllerScript", "call IAPProductScript#2.buyClicked", "call IAPControllerScript.RestoreCompletedTransactions");
        var shown = After(output, "show");
        Assert.Contains("title \"30 Day Supporter\"\n          description \"Try out all the features and make the App Ad-Free for 30 days.\"\n          price \"$0.99\"", shown);
        Assert.DoesNotContain("Upgrade Level", shown);
        Assert.Contains("~ Canvas/Supporter/iapLogText \"Purchase/Verification unsuccessful.", output);
        Assert.Contains("~ Canvas/Supporter/iapLogText \"Nothing to restore.\"", output);
        Assert.Null(host.Pref("SLEVEL"));
        Assert.Null(host.Pref("adFree"));
    }

    [Fact]
    public void AdsOpenWhenTheCooldownEndsAndEachAnswerMovesTheNextAd()
    {
        using var host = new HostRun();
        // A cooldown date in the past lets the ad dialog open after the five-second wait.
        // RATE_TARGET -1 is the value an answered rate prompt stores.
        host.Prefs("{\"RATE_LAUNCHES\":2,\"RATE_TARGET\":-1,\"PK_INFO_1\":1,\"adCooldownDT\":\"01/01/2020 00:00:00\"}");
        var output = host.Run("wait 5", "call AdControllerScript.showRegularAd", "call AdControllerScript.postponeAd", "call AdControllerScript.addShareReward", "call AdControllerScript.addShareReward");
        Assert.Contains("~ Canvas/Ads/dialogTweener [shown]", After(output, "wait 5"));
        Assert.Contains("> Ad shown", After(output, "call AdControllerScript.showRegularAd"));
        // Contains does not fix the order, so the three texts only need to appear somewhere in the
        // run. The gap from 59 to 89 minutes is 30 minutes.
        Assert.Contains("~ Canvas/Ads/nextAdText \"Next Ad in about 59 minutes.\"", output);
        Assert.Contains("~ Canvas/Ads/nextAdText \"Next Ad in about 89 minutes.\"", output);
        Assert.Contains("~ Canvas/Ads/nextAdText \"Next Ad in about 2 days.\"", output);
        // adPostpone ends at 3 after the three answers: one postpone and two share rewards.
        Assert.Equal("3", host.Pref("adPostpone"));
        // Adding adFree to the stored file makes the next plain run report the app as ad-free
        // instead of a countdown.
        host.Prefs(File.ReadAllText(Path.Combine(host.DataDir, "playerprefs.json")).Replace("\"RATE_TARGET\"", "\"adFree\": 1, \"RATE_TARGET\""));
        Assert.Contains("nextAdText \"App is Ad-Free.\"", host.Run());
    }

    [Fact]
    public void ImagesAreCachedTheCacheSizeShowsAndDeleteEmptiesIt()
    {
        using var host = new HostRun();
        // The first open downloads chests.png into the images folder. Closing and reopening then
        // loads it from that file, which the host logs.
        var first = host.Run("call MapGuidesScript.openGuide 0", "close FullImageScript", "call MapGuidesScript.openGuide 0");
        Assert.Contains("+ Canvas/FullImage/Frame/image img:sprite 1000x1000", first);
        Assert.Contains("Loaded from file: chests.png", host.Errors);
        Assert.True(File.Exists(Path.Combine(host.DataDir, "images", "chests.png")));
        var second = host.Run("call ImageCache.deleteFiles");
        // Before deleteFiles the size is a positive KB figure, and afterwards it reads 0 KB.
        Assert.Matches("cacheSize \"[1-9][0-9.]* KB\"", second);
        Assert.Contains("~ Canvas/ImageCache/cacheSize \"0 KB\"", second);
        // Removing the served file makes the download for guide 1 fail, and the info text reports
        // it.
        File.Delete(Path.Combine(host.WebDir, "www.guides.example/map/vending.png"));
        var failed = host.Run("call MapGuidesScript.openGuide 1");
        Assert.Contains("infoText \"Failed to download image, make sure you have an active internet connection", failed);
    }

    [Fact]
    public void EmotePromoShowsForThePlatformTheDescriptorNamesAndOpensTheStore()
    {
        using var host = new HostRun();
        // With APP_PLATFORM unset, the promo child and the store link show. With IPhonePlayer, the
        // EmoteApp node prints with no children before quit.
        var android = host.Run("show EmoteAppControlScript", "call EmoteAppControlScript.openStore");
        Assert.Contains("EmoteApp\n  promo\n", android);
        Assert.Contains("> OpenURL: https://play.google.com/store/apps/details?id=com.example.emotes", android);
        host.Env["APP_PLATFORM"] = "IPhonePlayer";
        Assert.Contains("EmoteApp\n$ quit", host.Run("show EmoteAppControlScript"));
    }
}
