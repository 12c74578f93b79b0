/*
 * Fetches one JSON reply from a remote alerts API and uses it to rebuild a daily llama card and
 * three scrolling lists: general mission alerts, storm alerts and group missions. refresh clears
 * the lists and starts the getNewValues coroutine, which downloads the reply and hands it to
 * Processjson. Processjson fills the llama texts, calls addLocationRewards for each of four
 * regions, then calls addGroupMission, and resizes the cards from the row counts. The waiting
 * flag, waitCount and lastUpdate link these steps: they hold off overlapping refreshes and decide
 * when refreshAndOpen must fetch again. Each list gets only the rows its filter script lets
 * through.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Analytics;
using System.Collections.Generic;
using WhiteCat.Tween;

public class SSOController : MonoBehaviour
{

    /// <summary>
    /// A single endpoint returns the llama, the alerts and the group missions in one JSON reply,
    /// which Processjson parses.
    /// </summary>
    private static string url = "http://api.stormshield.one/v2/api.json";

    public TextMeshProUGUI llamaTitle, llamaDesc, llamaPrice, llamaLimit, llamaExpires;

    public GameObject MissionAlertLocationPrefab, MissionAlertDescPrefab, MissionMegaAlertDescPrefab;

    public RectTransform missionAlertsPanel;
    public GameObject content, baseScrollContent, stormContent, groupContent;
    public Tweener dialogTweener;
    public TextMeshProUGUI logText, logText2, logTextGroup;

    /// <summary>
    /// Height of the alerts panel when it holds no alert rows. clearContent resets the panel to
    /// this height, and Processjson adds 60 per counted alert row.
    /// </summary>
    private static int baseSize = 410;
    /// <summary>
    /// True while getNewValues is running. refresh reads it to avoid starting a second download on
    /// top of the first.
    /// </summary>
    private bool waiting;

    public Tweener tweener;

    public AlertFiltersScript alertFilter;
    public StormAlertFiltersScript stormFilter;
    public GroupMissionFiltersScript groupFilter;
    public AlertCDInfoScript alertCDInfoScript;

    /// <summary>
    /// Starts one hour in the past, so the five-minute check in refreshAndOpen counts the data as
    /// stale until a reply has been processed.
    /// </summary>
    private DateTime lastUpdate = DateTime.Now.AddHours(-1);
    /// <summary>
    /// Counts refresh calls turned away while a download is running. After waitLimit of them, the
    /// next call goes through anyway.
    /// </summary>
    private int waitCount = 0;
    /// <summary>
    /// Holds the group row count from the last addGroupMission run and is used to size the group
    /// card.
    /// </summary>
    private int groupMissions = 0;
    /// <summary>
    /// Holds the storm rows added across all regions. addLocationRewards increments it, and
    /// Processjson zeroes it before the region calls.
    /// </summary>
    private int eventStorms = 0;
    private int waitLimit = 3;

    private void Start()
    {
        // Only when the SSO_AUTO preference is 1 does the app refresh at startup, and it passes
        // true so the popup may show once the data arrives.
        if (PlayerPrefs.GetInt("SSO_AUTO", 0) == 1)
        {
            alertFilter.refreshUI();
            stormFilter.refreshUI();
            groupFilter.refreshUI();
            refresh(true);
        }
    }

    public void refreshAndOpen()
    {
        // The comparison returns 1 only when lastUpdate is earlier than five minutes ago. For
        // example, with lastUpdate at 10:00 and the time now 10:06, the check gives 10:01 > 10:00,
        // so the data is refreshed.
        if (DateTime.Now.AddMinutes(-5).CompareTo(lastUpdate) == 1)
        {
            Debug.Log("Refreshing Alerts (Older than 5 min)");
            refresh(false);
            alertCDInfoScript.ExternalRefresh();
        }
        alertFilter.refreshUI();
        stormFilter.refreshUI();
        groupFilter.refreshUI();
        tweener.enabled = true;
        // Hides the popup dialog, because the full alerts view is being opened directly.
        dialogTweener.gameObject.SetActive(false);
        FindObjectOfType<NotificationPanelScript>().setupPanels();
    }

    /// <summary>
    /// The same status line is shown on all three tabs.
    /// </summary>
    private void setLogText(string message)
    {
        logText.SetText(message);
        logText2.SetText(message);
        logTextGroup.SetText(message);
    }

    public void refresh(bool showPopup)
    {
        // While a download is running, the first three calls (waitCount 0, 1, 2) only report that
        // one is in progress. The fourth call goes ahead and resets the counter, so a download
        // that never finishes cannot block refreshing for good.
        if (waiting && waitCount < waitLimit)//fixing startup bug
        {
            setLogText("Already trying to refresh in background...");
            waitCount++;
            return;
        }
        waitCount = 0;
        setLogText("Refreshing Data...");
        // The old rows are destroyed before the download starts, so the lists stay empty until
        // Processjson adds new ones.
        clearContent();
        llamaTitle.SetText("Refreshing Data...");
        llamaDesc.SetText("Refreshing Data...");
        llamaExpires.SetText(string.Empty);
        Dictionary<string, object> analyticsDictionary = new Dictionary<string, object>();
        analyticsDictionary.Add("popup", showPopup);
        Analytics.CustomEvent("PvELlamaAlert", analyticsDictionary);
        // The download runs as a coroutine, so refresh returns right away and the results arrive
        // in a later frame.
        StartCoroutine(getNewValues(showPopup));
    }

    public IEnumerator getNewValues(bool showPopup)
    {
        // This flag is set before any yield, so a refresh called during the delay below is also
        // turned away.
        waiting = true;
        if (showPopup)
        {
            yield return new WaitForSeconds(2f);//To help with the unity repaint issue
        }
        WWW www = new WWW(url);
        yield return www;
        // A null or empty error string means the request succeeded.
        if (www.error == null || www.error.Length == 0)
        {
            // A reply that fails to parse must still clear waiting below, or no refresh runs again.
            try
            {
                Processjson(www.text, showPopup);
            }
            catch (Exception e)
            {
                Debug.Log(e);
                setLogText("ERROR: " + e.Message);
            }
        }
        else
            setLogText("ERROR: " + www.error + " | " + www.text);//This is the error message from the server
        // Reached on success, on a parse failure and on a network error alike, so the next refresh
        // is always allowed.
        waiting = false;
    }

    private void Processjson(string data, bool showPopup)
    {
        // The JSON keys for these two regions contain spaces, which cannot be C# field names.
        // Removing the spaces lets JsonUtility fill the CannyValley and TwinePeaks fields. The
        // replace also affects any text value that contains these phrases.
        data = data.Replace("Canny Valley", "CannyValley");
        data = data.Replace("Twine Peaks", "TwinePeaks");
        SSOResponse response = JsonUtility.FromJson<SSOResponse>(data);

        SSOLlama llama = response.llama;
        if (llama == null)
        {
            llamaDesc.SetText("Unable to get Daily Llama Info, use the Refresh Button to Retry.");
        }
        else
        {
            llamaTitle.SetText("Daily Llama - " + llama.title);
            llamaDesc.SetText(llama.description);
            llamaPrice.SetText(llama.price);
            llamaLimit.SetText("Limit: " + llama.daily_limit);
            DateTime llamaDate = DateTime.Parse(llama.expires_at);
            // Time left until expiry, measured against the local clock. The result depends on how
            // DateTime.Parse reads the expires_at string.
            TimeSpan llamaTime = llamaDate.Subtract(DateTime.Now);
            string llamatime = "Expires in ";

            // Whole hours include the days: 26h 5m shows as "26 hours, 5 minutes".
            if (llamaTime.TotalHours >= 1)
                llamatime += ((int)llamaTime.TotalHours + " hours, ");
            // Minutes is only the minutes part of the span (0–59). TotalHours above already covers
            // days and whole hours.
            llamatime += (llamaTime.Minutes + " minutes");
            llamaExpires.SetText(llamatime);
        }


        SSOAlerts alerts = response.alerts;
        eventStorms = 0;//Just to make sure
        // Only general alert rows are added up here. Storm rows go to eventStorms instead, and
        // group rows are counted later.
        int alertsCount = 0;
        alertsCount += addLocationRewards("Stonewood", alerts.Stonewood);
        alertsCount += addLocationRewards("Plankerton", alerts.Plankerton);
        alertsCount += addLocationRewards("Canny Valley", alerts.CannyValley);
        alertsCount += addLocationRewards("Twine Peaks", alerts.TwinePeaks);

        int size = 60;//ADJUST THIS TO MAKE THE CARD LARGER
        // Card height grows by 60 per general alert row. For example, 5 rows give 410 + 300 = 710.
        missionAlertsPanel.sizeDelta = new Vector2(1010, baseSize + ((size * alertsCount)));
        SizeHelper.AdjustHeight(baseScrollContent);

        // Runs after the alerts, because it reads each region's mega_alert_category from the same
        // parsed alerts object.
        addGroupMission(response.group_missions, alerts);

        // The storm card height is the height SizeHelper computes for eventStorms rows plus 440 of
        // fixed space.
        float stormHeight = SizeHelper.CalculateHeight(MissionAlertDescPrefab, eventStorms, stormContent.GetComponent<VerticalLayoutGroup>(), 100);
        stormHeight += 440;//ADJUST THIS TO MAKE THE CARD LARGER
        stormContent.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1010, stormHeight);
        Vector2 localPosition = stormContent.transform.parent.GetComponent<RectTransform>().localPosition;
        // The card is moved down by half its height plus 30 so that it grows downward. For
        // example, a height of 1000 gives a local y of -530.
        stormContent.transform.parent.GetComponent<RectTransform>().localPosition = new Vector2(localPosition.x, -stormHeight / 2 - 30);
        SizeHelper.AdjustHeight(stormContent.transform.parent.parent.gameObject);

        // Set only after a reply has been parsed, so a failed or unparsable fetch leaves the
        // five-minute check in refreshAndOpen counting the data as stale.
        lastUpdate = DateTime.Now;
        setLogText("Last update: " + lastUpdate.ToString("H:mm:ss"));
        if (showPopup)
        {
            // A CanvasGroup alpha of exactly 1 on the main view is taken to mean the alerts are
            // already on screen.
            if (tweener.gameObject.GetComponent<CanvasGroup>().alpha == 1)
            {
                Debug.Log("Already viewing Alerts, skipping popup");
                return;
            }
            dialogTweener.enabled = true;
        }
    }

    private void addGroupMission(SSOGroupMissions group_missions, SSOAlerts alerts)
    {
        // Reset before the four regions are added, so the count covers only this reply.
        groupMissions = 0;
        groupMissions += addGroupMissions("Stonewood", group_missions.Stonewood, alerts.Stonewood.mega_alert_category);
        groupMissions += addGroupMissions("Plankerton", group_missions.Plankerton, alerts.Plankerton.mega_alert_category);
        groupMissions += addGroupMissions("Canny Valley", group_missions.CannyValley, alerts.CannyValley.mega_alert_category);
        groupMissions += addGroupMissions("Twine Peaks", group_missions.TwinePeaks, alerts.TwinePeaks.mega_alert_category);

        // Sizes and positions the group card the same way the storm card is handled in
        // Processjson. Mega-alert rows count twice in groupMissions.
        float groupHeight = SizeHelper.CalculateHeight(MissionAlertDescPrefab, groupMissions, groupContent.GetComponent<VerticalLayoutGroup>(), 100);
        groupHeight += 440;//ADJUST THIS TO MAKE THE CARD LARGER
        groupContent.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1010, groupHeight);
        Vector2 localPosition = groupContent.transform.parent.GetComponent<RectTransform>().localPosition;
        groupContent.transform.parent.GetComponent<RectTransform>().localPosition = new Vector2(localPosition.x, -groupHeight / 2 - 30);
        SizeHelper.AdjustHeight(groupContent.transform.parent.parent.gameObject);
    }

    /// <summary>
    /// Adds a region header and its group mission rows under groupContent and returns the count
    /// used for sizing. There are three cases: missions that pair with mega alerts, plain missions
    /// only, and no missions at all.
    /// </summary>
    private int addGroupMissions(string location, List<SSOAlert> missions, List<SSOAlert> megaAlerts)
    {
        int missionCount = 0;

        if (megaAlerts != null && megaAlerts.Count > 0 && missions != null && missions.Count > 0)
        {
            List<SSOMegaAlert> bundles = new List<SSOMegaAlert>();
            // Both lists are sorted by SSOAlert's own ordering before pairing, so bundles are
            // built in the missions' sorted order.
            missions.Sort();
            megaAlerts.Sort();
            foreach (SSOAlert mission in missions)
            {
                foreach (SSOAlert megaAlert in megaAlerts)
                {
                    // Each mission pairs with the first mega alert it matches. A mission with no
                    // match is left out of the bundles.
                    if (mission.matches(megaAlert))
                    {//We found it!
                        SSOMegaAlert bundle = new SSOMegaAlert();
                        bundle.name = megaAlert.name;
                        bundle.power_level = megaAlert.power_level;
                        bundle.expires_at = megaAlert.expires_at;
                        bundle.alertRewards = megaAlert.rewards;
                        // This strips the suffix from the shared SSOAlert object itself, not from
                        // a copy.
                        mission.rewards = mission.rewards.Replace(", Seasonal Gold", string.Empty).Trim();
                        bundle.missionRewards = mission.rewards;
                        bundles.Add(bundle);
                        break;
                    }
                }
            }
            // bundles is never null here. It is empty only when no mission matched a mega alert,
            // and that case shows "Data Unavailable".
            if (bundles != null && bundles.Count > 0)
            {
                GameObject GO = Instantiate(MissionAlertLocationPrefab);
                // A region hidden by the filter still gets a header row, but it adds nothing to
                // the count.
                if (!groupFilter.isZoneOnName(location))
                {//We are filtering out storms on this location!
                    GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(location + " hidden due to filter.");
                    GO.transform.SetParent(groupContent.transform, false);
                }
                else
                {//All good, normal run
                    // The header's expiry comes from the mega alert of the first bundle.
                    DateTime remDate = DateTime.Parse(bundles[0].expires_at);
                    TimeSpan remTime = remDate.Subtract(DateTime.Now);
                    string remainingLabel = " (Expires in ";
                    if (remTime.TotalHours >= 1)
                        remainingLabel += ((int)remTime.TotalHours + " hours, ");
                    remainingLabel += (remTime.Minutes + " minutes)");
                    string text = location + remainingLabel;
                    GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(text);
                    GO.transform.SetParent(groupContent.transform, false);

                    foreach (SSOMegaAlert bundle in bundles)
                    {//Here we filter missions
                        bool showReward = groupFilter.isRewardOnName(bundle.missionRewards);
                        bool showAlert = groupFilter.isAlertOnName(bundle.alertRewards);

                        // A bundle is shown if either its mission rewards or its alert rewards
                        // pass the group filter.
                        if (!showReward && !showAlert)
                        {
                            continue;
                        }
                        GameObject GO2 = Instantiate(MissionMegaAlertDescPrefab);
                        missionCount++;
                        // Each mega-alert row adds 2 to the count, so it takes the space of two
                        // ordinary rows in the height passed to SizeHelper.CalculateHeight.
                        missionCount++;
                        GO2.GetComponent<MissionMegaAlertDescPrefabScript>().init(bundle, true);
                        GO2.transform.SetParent(groupContent.transform, false);
                    }
                }
            }
            else
            {//No available data
                GameObject GO = Instantiate(MissionAlertLocationPrefab);
                GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(location + " Data Unavailable");
                GO.transform.SetParent(groupContent.transform, false);
            }
        }
        else if (missions != null && missions.Count > 0)
        {
            GameObject GO = Instantiate(MissionAlertLocationPrefab);
            if (!groupFilter.isZoneOnName(location))
            {//We are filtering out storms on this location!
                GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(location + " hidden due to filter.");
                GO.transform.SetParent(groupContent.transform, false);
            }
            else
            {//All good, normal run
                missions.Sort();
                // The header's expiry comes from the first mission after sorting.
                DateTime remDate = DateTime.Parse(missions[0].expires_at);
                TimeSpan remTime = remDate.Subtract(DateTime.Now);
                string remainingLabel = " (Expires in ";
                if (remTime.TotalHours >= 1)
                    remainingLabel += ((int)remTime.TotalHours + " hours, ");
                remainingLabel += (remTime.Minutes + " minutes)");
                string text = location + remainingLabel;
                GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(text);
                GO.transform.SetParent(groupContent.transform, false);

                foreach (SSOAlert mission in missions)
                {//Here we filter missions
                    // The suffix is stripped before filtering, so the filter sees the same reward
                    // text the row shows.
                    mission.rewards = mission.rewards.Replace(", Seasonal Gold", string.Empty).Trim();
                    if (!groupFilter.isRewardOnName(mission.rewards))
                    {
                        continue;
                    }
                    GameObject GO2 = Instantiate(MissionAlertDescPrefab);
                    missionCount++;
                    GO2.GetComponent<MissionAlertDescPrefabScript>().init(mission, true);
                    GO2.transform.SetParent(groupContent.transform, false);
                }
            }
        }
        else
        {//No available data
            GameObject GO = Instantiate(MissionAlertLocationPrefab);
            GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(location + " Data Unavailable");
            GO.transform.SetParent(groupContent.transform, false);
        }
        return missionCount;
    }

    /// <summary>
    /// Adds this region's general alerts under content and its storm alerts under stormContent,
    /// each with its own header and filter. It returns only the number of general rows shown. Storm
    /// rows are counted in eventStorms.
    /// </summary>
    private int addLocationRewards(string location, SSORegionAlerts alerts)
    {
        List<SSOAlert> general = alerts.general;
        List<SSOAlert> storm = alerts.storm;
        int missionCount = 0;

        if (general != null && general.Count > 0)
        {
            GameObject GO = Instantiate(MissionAlertLocationPrefab);
            if (!alertFilter.isZoneOnName(location))
            {//We are filtering out storms on this location!
                GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(location + " hidden due to filter.");
                GO.transform.SetParent(content.transform, false);
            }
            else
            {//All good, normal run
                general.Sort();
                DateTime remDate = DateTime.Parse(general[0].expires_at);
                TimeSpan remTime = remDate.Subtract(DateTime.Now);
                string remainingLabel = " (Expires in ";
                if (remTime.TotalHours >= 1)
                    remainingLabel += ((int)remTime.TotalHours + " hours, ");
                remainingLabel += (remTime.Minutes + " minutes)");
                string text = location + remainingLabel;
                GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(text);
                GO.transform.SetParent(content.transform, false);

                foreach (SSOAlert mission in general)
                {//Here we filter missions
                    if (!alertFilter.isRewardOnName(mission.rewards))
                    {
                        continue;
                    }
                    GameObject GO2 = Instantiate(MissionAlertDescPrefab);
                    missionCount++;
                    GO2.GetComponent<MissionAlertDescPrefabScript>().init(mission, false);
                    GO2.transform.SetParent(content.transform, false);
                }
            }

        }
        else
        {//No available data
            GameObject GO = Instantiate(MissionAlertLocationPrefab);
            GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(location + " Data Unavailable");
            GO.transform.SetParent(content.transform, false);
        }
        // The three elemental categories are appended to the region's storm list in place, so they
        // appear, sorted, in the storm section.
        if (alerts.elememental_zone_fire_category != null)
            storm.AddRange(alerts.elememental_zone_fire_category);
        if (alerts.elememental_zone_nature_category != null)
            storm.AddRange(alerts.elememental_zone_nature_category);
        if (alerts.elememental_zone_water_category != null)
            storm.AddRange(alerts.elememental_zone_water_category);

        // No "Data Unavailable" header is added when the region has no storm alerts; the storm
        // section just skips the region.
        if (storm != null && storm.Count > 0)
        {
            GameObject GO = Instantiate(MissionAlertLocationPrefab);
            if (!stormFilter.isZoneOnName(location))
            {//We are filtering out storms on this location!
                GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(location + " hidden due to filter.");
                GO.transform.SetParent(stormContent.transform, false);
            }
            else
            {
                // Sorted first, so the header takes its expiry from the same entry as the other
                // sections do.
                storm.Sort();
                DateTime remDate = DateTime.Parse(storm[0].expires_at);
                TimeSpan remTime = remDate.Subtract(DateTime.Now);
                string remainingLabel = " (Expires in ";
                if (remTime.TotalHours >= 1)
                    remainingLabel += ((int)remTime.TotalHours + " hours, ");
                remainingLabel += (remTime.Minutes + " minutes)");
                string text = location + remainingLabel;
                GO.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(text);
                GO.transform.SetParent(stormContent.transform, false);
                foreach (SSOAlert mission in storm)
                {//Here we filter missions
                    if (!stormFilter.isRewardOnName(mission.rewards))
                    {
                        continue;
                    }
                    GameObject GO2 = Instantiate(MissionAlertDescPrefab);
                    GO2.GetComponent<MissionAlertDescPrefabScript>().init(mission, false);
                    GO2.transform.SetParent(stormContent.transform, false);
                    // Counts only storm rows that pass the reward filter. Headers are not counted.
                    eventStorms++;
                }
            }
        }

        return missionCount;
    }

    private void clearContent()
    { //Clear existing
        // Runs from the last child to the first, so indexes that are still to be visited stay
        // valid as children are removed. DestroyImmediate takes each child away at once, so the
        // new rows added afterwards in the same frame are laid out without the old ones.
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
        for (int i = stormContent.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(stormContent.transform.GetChild(i).gameObject);
        }
        for (int i = groupContent.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(groupContent.transform.GetChild(i).gameObject);
        }
        // Shrinks the alerts panel back to its empty height, so it does not keep the size of the
        // previous reply while the download is running.
        missionAlertsPanel.sizeDelta = new Vector2(1010, baseSize);
        SizeHelper.AdjustHeight(baseScrollContent);
    }

    public void openLink()
    {
        Application.OpenURL("http://www.stormshield.one/");
    }

    public void help()
    {
        FindObjectOfType<DialogPanelScript>().showPanel(
            "Storm Shield One Help",
            "The information in this area is fetched from http://www.stormshield.one/ and requires an active internet connection to work. If any of the information seems incorrect you can always double check with the site. If you find an error, either in the App part or both, you can report it to us via the Feedback button in the main menu and we will handle the communication with Storm Shield One and see it fixed ASAP.\n\nPlease note that during the window when missions change the information may be incomplete, try again a few minutes later.\n\nThanks in advance");
    }
}
