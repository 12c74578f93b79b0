/*
 * Looks up a player's PvE profile from a web stats API, shows its stats as a reusable list of
 * rows, and keeps favorite names in PlayerPrefs as JSON. A search disables the search controls and
 * starts getNewValues; the search can be typed, silent, or picked from the favorites dropdown.
 * getNewValues downloads the profile and hands its text to Processjson, which fills rows through
 * setRowData and setCooldownInfo, sizes the panel and shows the buttons again. When the server
 * marks the data stale, getNewValuesTimed downloads it again after a countdown, at most three
 * times per search, sharing the retries and retry fields. For the saved own account, cooldowns
 * also go to AlertCDInfoScript, and uncollected research is kept for scheduleResearch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MaterialUI;
using UnityEngine.Analytics;

public class SSOPvESearchScript : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key holding the favorites as PvPFavHolder JSON; loadFavorites, addFavorite and
    /// removeFavorite all read or write it.
    /// </summary>
    private const string FAV_KEY = "PVE_FAV_JSON_DATA";
    private const string BASEURL = "http://api.stormshield.one/pve/stats/";

    public GameObject profilePanel;
    public GameObject rowPrefab;
    public GameObject rowContent;
    public TMP_InputField tmpIF;
    public TextMeshProUGUI logText;
    public TextMeshProUGUI nameInput;

    public GameObject searchButton;
    public GameObject addButton;
    public GameObject removeButton;
    public GameObject scheduleButton;
    public GameObject myAccountButton;
    public Dropdown favDD;

    public GameObject profileHelp;
    public GameObject errorHelp;

    /// <summary>
    /// Same order as the favDD entries: index 0 is the placeholder and the favorites follow, so
    /// favoriteChanged can index it directly with the dropdown index.
    /// </summary>
    private List<Dropdown.OptionData> favOptions;
    /// <summary>
    /// Row objects reused across searches; rowIndex points at the next one to fill, and a new row
    /// is only instantiated when a profile needs more rows than exist.
    /// </summary>
    private List<GameObject> rows = new List<GameObject>();
    /// <summary>
    /// Name used by addFavorite, removeFavorite and SetAsMyAccount; Processjson sets it to the
    /// searched name, then to the username the server returned.
    /// </summary>
    private string lastSearch;
    /// <summary>
    /// Stale-refresh attempts for the current search; each new search resets it, and
    /// getNewValuesTimed stops at 3.
    /// </summary>
    private int retries = 0;
    // The pending stale-data refresh, which a new search ends.
    private Coroutine retry;
    /// <summary>
    /// Uncollected research from the last profile, or -1 when it was reported as capped; the
    /// schedule button only shows for 0 or more.
    /// </summary>
    private int resUnc = 0;

    public ResearchAlarmScript researchScript;
    public AlertCDInfoScript alertCDInfoScript;

    private int rowIndex = 0;

    void Start()
    {
        hideButton();
        updateDD();
        profileHelp.SetActive(false);
        errorHelp.SetActive(false);
    }

    private void hideButton()
    {
        addButton.SetActive(false);
        removeButton.SetActive(false);
        profilePanel.SetActive(false);
        scheduleButton.SetActive(false);
        myAccountButton.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the dropdown from storage with the placeholder first and selects it, so the
    /// selection lands on the index that favoriteChanged ignores.
    /// </summary>
    private void updateDD()
    {
        favDD.ClearOptions();
        favOptions = new List<Dropdown.OptionData>();
        favOptions.Add(new Dropdown.OptionData("- Favorites -"));
        var favs = loadFavorites();
        foreach (var f in favs)
        {
            favOptions.Add(new Dropdown.OptionData(f));
        }
        favDD.AddOptions(favOptions);
        favDD.value = 0;

    }

    /// <summary>
    /// Returns an empty list when nothing has been saved, so callers can add to it without a null
    /// check.
    /// </summary>
    private List<string> loadFavorites()
    {
        var jsonStr = PlayerPrefs.GetString(FAV_KEY, string.Empty);
        if (jsonStr.Length==0)
        {
            return new List<string>();
        }
        PvPFavHolder favHolder = JsonUtility.FromJson<PvPFavHolder>(jsonStr);
        return favHolder.favorites;
    }

    public void searchProfile()
    {
        profileHelp.SetActive(false);
        errorHelp.SetActive(false);
        retries = 0;
        // Trimmed so a name made only of spaces counts as empty.
        string searchName = nameInput.text.Trim();        
        if (searchName.Length==0)
        {
            logText.SetText("Input Field Empty...");
            return;
        }
        // Stops a countdown still pending from an earlier stale result, so it cannot reload an old
        // name over this search.
        if (retry != null) StopCoroutine(retry);
        var eventParams = new Dictionary<string, object>() { { "type", "PvE" } };
        Analytics.CustomEvent("ProfileSearch", eventParams);
        logText.SetText("Retrieving data from Storm Shield One...");
        profilePanel.SetActive(false);
        searchButton.SetActive(false);
        scheduleButton.SetActive(false);
        myAccountButton.SetActive(false);
        StartCoroutine(getNewValues(searchName));
    }
    /// <summary>
    /// Same as searchProfile, but the name comes from the caller instead of the input field, a
    /// different analytics event is logged and the my-account button is left as it is.
    /// </summary>
    public void searchProfileSilent(string searchName)
    {
        profileHelp.SetActive(false);
        errorHelp.SetActive(false);
        retries = 0;        
        if (searchName.Length == 0)
        {
            logText.SetText("Input Field Empty...");
            return;
        }
        if (retry != null) StopCoroutine(retry);
        var eventParams = new Dictionary<string, object>() { { "type", "PvE" } };
        Analytics.CustomEvent("ProfileSearchSilent", eventParams);
        logText.SetText("Retrieving data from Storm Shield One...");
        profilePanel.SetActive(false);
        searchButton.SetActive(false);
        scheduleButton.SetActive(false);
        StartCoroutine(getNewValues(searchName, true));
    }



    /// <summary>
    /// Appends lastSearch and rebuilds the dropdown; hiding the add button keeps the same result
    /// from adding the name twice.
    /// </summary>
    public void addFavorite()
    {
        var favs = loadFavorites();
        favs.Add(lastSearch);
        var fav = new PvPFavHolder(favs);
        string json = JsonUtility.ToJson(fav);
        PlayerPrefs.SetString(FAV_KEY, json);
        logText.SetText("Favorite Added...");
        addButton.SetActive(false);
        updateDD();
    }
    public void removeFavorite()
    {
        var favs = loadFavorites();
        // The remove button shows for the name that was searched, so that name is removed.
        favs.Remove(lastSearch);
        var fav = new PvPFavHolder(favs);
        string json = JsonUtility.ToJson(fav);
        PlayerPrefs.SetString(FAV_KEY, json);
        logText.SetText("Favorite Removed...");        
        removeButton.SetActive(false);
        updateDD();
    }

    /// <summary>
    /// Index 0 is the placeholder, so choosing it or resetting to it does nothing.
    /// </summary>
    public void favoriteChanged(int index)
    {
        if (index == 0)
        {
            return;
        }
        // The chosen name is put into the input field before searchProfile reads the name to
        // search for.
        tmpIF.text = favOptions[index].text;
        removeButton.SetActive(true);
        addButton.SetActive(false);
        logText.SetText("Search field set to Favorite...");
        searchProfile();
    }

    public IEnumerator getNewValues(string searchName,bool silent=false)
    {
        addButton.SetActive(false);
        removeButton.SetActive(false);
        // EscapeURL encodes a space as "+", which is turned into "%20" for the path segment, so
        // "Some Name" becomes "Some%20Name".
        string escapedUrl = BASEURL + WWW.EscapeURL(searchName).Replace("+", "%20") + ".json";
        print("EURL: "+escapedUrl);
        WWW www = new WWW(escapedUrl);
        yield return www;
        // WWW reports success as a null or empty error string.
        if ((www.error == null || www.error.Length == 0))
        {
            try
            {
                Processjson(www.text, searchName);
            }
            catch (System.Exception e)
            {
                // A reply that is not a profile, such as an error page, must not leave the search
                // button hidden.
                Debug.Log(e);
                logText.SetText("Error response. Try again later.");
                searchButton.SetActive(true);
            }
        }
        else
        {
            logText.SetText("Error response. Try again later.");
            errorHelp.SetActive(true);
            searchButton.SetActive(true);
        }
        www.Dispose();
    }

    /// <summary>
    /// Counts waitTime seconds down in the log text, then downloads again; that download's
    /// Processjson may start another of these, which is why the retries count lives in a field.
    /// After three attempts it gives up and shows the search button again.
    /// </summary>
    IEnumerator getNewValuesTimed(string username, int waitTime)
    {
        if (retries == 3)
        {
            logText.SetText("<color=\"red\">Unable to get updated data at this time (tried 3 times).</color>");
            searchButton.SetActive(true);            
            yield break;
        }
        for(int i=0;i<waitTime;i++)
        {
            logText.SetText("<color=\"red\">Profile found with old data, refreshing in " +(waitTime-i) + ".</color>");
            yield return new WaitForSeconds(1);
        }
        retries++;
        // Yielding the nested IEnumerator makes Unity run the whole download before this coroutine
        // finishes.
        yield return getNewValues(username);
    }



    /// <summary>
    /// Fills the row at rowIndex, instantiating a new row from rowPrefab when the pool runs out.
    /// SetParent with false keeps the row's local layout instead of its world position.
    /// </summary>
    private void setRowData(string title, string value)
    {
        if (rowIndex >= rows.Count)
        {
            GameObject newRow = Instantiate(rowPrefab);
            newRow.transform.SetParent(rowContent.transform, false);
            rows.Add(newRow);
        }
        var rowObject = rows[rowIndex];
        rowObject.GetComponent<StWStatsRowPrefab>().loadInfo(title, value);
        rowIndex++;
    }


    /// <summary>
    /// Fills the rows from one downloaded profile. rowIndex is reset before any row is set, so rows
    /// left from an earlier profile are overwritten from the top. An exception inside the try, such
    /// as a missing field or an unparsable time, only sets the error flag, so the panel is still
    /// shown. A parse failure of the whole text happens before the try and reaches getNewValues'
    /// catch.
    /// </summary>
    void Processjson(string text,string searchName)
    {
        bool inFav = false;
        foreach(var o in favOptions)
        {
            if (o.text.Equals(searchName)) {
                inFav = true;
                break;
            }
        }
        removeButton.SetActive(inFav);
        lastSearch = searchName;

        bool error = false;
        SSOPvEProfile deserializedProfile = JsonUtility.FromJson<SSOPvEProfile>(text);
        // An empty or missing username means the server had no profile for that name.
        if (deserializedProfile.username==null || deserializedProfile.username.Length==0)
        {            
            profileHelp.SetActive(true);
            logText.SetText("No Profile found...");
            searchButton.SetActive(true);
            return;
        }
        if (deserializedProfile.stale)
        {
            // A stale profile is still shown now and the queued download replaces it later; the
            // first wait is 3 seconds and later ones are 5. Storing the coroutine lets a new
            // search stop it.
            retry = StartCoroutine(getNewValuesTimed(deserializedProfile.username, retries > 0 ? 5 : 3));
        }
        rowIndex = 0;
        if (rows.Count == 0)
        {
            // The prefab object itself serves as the first row, so only the rows after it are
            // instantiated.
            rows.Add(rowPrefab);
        }
        
        // Six rows are always set: power level, commander level, collection book, zones and the
        // two research rows, which are set in one of the two places below.
        int rowCount = 6;

        try
        {
            lastSearch = deserializedProfile.username;
            var myAccount = PlayerPrefs.GetString("MY_PVE_ACCOUNT", string.Empty);
            bool isMyAccount = myAccount.Equals(lastSearch);
            Debug.Log("My Account: " + isMyAccount);
            var rounded = System.Math.Round(deserializedProfile.power_level, 2);
            setRowData(StWStatsRowPrefab.POWER_LEVEL, rounded.ToString());
            SSOPvEStats stats = deserializedProfile.stats;
            setRowData(StWStatsRowPrefab.COMMANDER_LEVEL, stats.commander_level);
            setRowData(StWStatsRowPrefab.CB_LEVEL, stats.collection_book_level);
            setRowData(StWStatsRowPrefab.ZONES, stats.zones_completed);
            // Unless stored research is exactly this value, its two rows go right after zones;
            // otherwise the same two rows are set after the quest rows.
            if (!stats.stored_research.ToString().Equals("27690"))
            {
                setRowData(StWStatsRowPrefab.RES_STORED, stats.stored_research.ToString());
                setRowData(StWStatsRowPrefab.RES_UNCOLLECTED, stats.uncollected_research.ToString());
            }

            // Text containing "Capped" cannot be parsed as a number, so -1 marks it and hides the
            // schedule button.
            if (stats.uncollected_research.Contains("Capped"))
            {
                resUnc = -1;
            }
            else
            {
                resUnc = int.Parse(stats.uncollected_research);
            }
            
            // Each setCooldownInfo call adds 2 to rowCount when a reset time is present and 0 when
            // it is empty.
            rowCount += setCooldownInfo(stats.next_alert_reset_at, stats.alert_cooldowns, StWStatsRowPrefab.ALERT);
            // When alert cooldowns are present, the miniboss fields below keep their own title and
            // the alert fields feed AlertCDInfoScript; when they are -1, the miniboss fields are
            // shown as the alert row and sent instead.
            bool miniBossAlert = stats.alert_cooldowns != -1;
            string ns_next = stats.next_native_storm_reset_at;
            // An empty native storm reset time falls back to the plain storm fields.
            bool noNativeStorm = ns_next.Length == 0;
            int ns_cd = 0;            
            if (noNativeStorm)
            {
                ns_next = stats.next_storm_reset_at;
                ns_cd = stats.storm_cooldowns;
            }
            else
            {                    
                ns_cd = stats.native_storm_cooldowns;
            }
            rowCount += setCooldownInfo(ns_next, ns_cd, StWStatsRowPrefab.STORM);
            if (isMyAccount)
            {
                alertCDInfoScript.UpdateStormCD(ns_next, ns_cd);
            }
            var groupAdded = setCooldownInfo(stats.next_group_reset_at, stats.group_cooldowns, StWStatsRowPrefab.GROUP);
            rowCount += groupAdded;
            // No group reset time, so the mega alert fields are shown under the group title and
            // sent as the group cooldown.
            if (groupAdded == 0)
            {
                rowCount += setCooldownInfo(stats.next_mega_alert_reset_at, stats.mega_alert_cooldowns, StWStatsRowPrefab.GROUP);
                if (isMyAccount)
                {
                    alertCDInfoScript.UpdateGroupCD(stats.next_mega_alert_reset_at, stats.mega_alert_cooldowns);
                }
            }
            else if (isMyAccount)
            {
                alertCDInfoScript.UpdateGroupCD(stats.next_group_reset_at, stats.group_cooldowns);
            }
            rowCount += setCooldownInfo(stats.next_halloween_reset_at, stats.halloween_cooldowns, StWStatsRowPrefab.HALLOWEEN);
            rowCount += setCooldownInfo(stats.next_horde_reset_at, stats.horde_cooldowns, StWStatsRowPrefab.HORDE);

            rowCount += setCooldownInfo(stats.next_miniboss_reset_at, stats.miniboss_cooldowns, miniBossAlert ? StWStatsRowPrefab.MINIBOSS:StWStatsRowPrefab.ALERT);
            if (miniBossAlert)
            {
                if (isMyAccount)
                {
                    alertCDInfoScript.UpdateAlertCD(stats.next_alert_reset_at, stats.alert_cooldowns);
                }
            }
            else if (isMyAccount)
            {
                alertCDInfoScript.UpdateAlertCD(stats.next_miniboss_reset_at, stats.miniboss_cooldowns);
            }
            rowCount += setCooldownInfo(stats.next_survival_3_reset_at, stats.survival_3_cooldowns, StWStatsRowPrefab.SURVIVAL3);
            rowCount += setCooldownInfo(stats.next_survival_7_reset_at, stats.survival_7_cooldowns, StWStatsRowPrefab.SURVIVAL7);
            rowCount += setCooldownInfo(stats.next_fire_storm_reset_at, stats.fire_storm_cooldowns, StWStatsRowPrefab.STORM_FIRE);
            rowCount += setCooldownInfo(stats.next_water_storm_reset_at, stats.water_storm_cooldowns, StWStatsRowPrefab.STORM_WATER);
            rowCount += setCooldownInfo(stats.next_nature_storm_reset_at, stats.nature_storm_cooldowns, StWStatsRowPrefab.STORM_NATURE);

            SSOPvEQuestProgress questProgress = deserializedProfile.quests.progress;

            // Five quest progress rows, each shown as a percentage.
            rowCount +=5;
            setRowData(StWStatsRowPrefab.QP_TOTAL, questProgress.total + "%");
            setRowData(StWStatsRowPrefab.QP_STONEWOOD, questProgress.stonewood + "%");
            setRowData(StWStatsRowPrefab.QP_PLANKERTON, questProgress.plankerton + "%");
            setRowData(StWStatsRowPrefab.QP_CANNY, questProgress.canny + "%");
            setRowData(StWStatsRowPrefab.QP_TWINE, questProgress.twine + "%");
            if (stats.stored_research.ToString().Equals("27690"))
            {
                setRowData(StWStatsRowPrefab.RES_STORED, stats.stored_research.ToString());
                setRowData(StWStatsRowPrefab.RES_UNCOLLECTED, stats.uncollected_research.ToString());
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception: " + e.Message);
            error = true;
        }
        
        // While stale, the countdown owns the log text and the search button stays hidden until
        // the refresh ends.
        if (!deserializedProfile.stale)
        {
            logText.SetText("Profile Loaded: " + deserializedProfile.username);
            searchButton.SetActive(true);
        }
        // Set last, so a failure is not hidden behind "Profile Loaded".
        if (error)
        {
            logText.SetText("Error processing data(fields may be incorrect), please report.");
        }
        // Checked again against the name the server returned, which is the one the add and remove
        // buttons act on.
        inFav = false;
        foreach (var o in favOptions)
        {
            if (o.text.Equals(lastSearch))
            {
                inFav = true;
                break;
            }
        }
        print("PvE-Rows: "+rowCount);

        // Panel height is the header plus one row height per counted row; for example 6 fixed
        // rows, 2 alert rows, 2 storm rows and 5 quest rows give 100 + 15 × 90 = 1450.
        int headerHeight = 100;
        int rowHeight = 90;


        profilePanel.SetActive(true);
        profilePanel.GetComponent<RectTransform>().sizeDelta = new Vector2(1010, headerHeight + rowCount * rowHeight);
        addButton.SetActive(!inFav);
        removeButton.SetActive(inFav);
        scheduleButton.SetActive(resUnc>-1);
        myAccountButton.SetActive(true);
        // The parent is resized and its layout rebuilt at once, so the new panel size applies in
        // this frame.
        SizeHelper.AdjustHeight(profilePanel.transform.parent.gameObject);
        LayoutRebuilder.ForceRebuildLayoutImmediate(profilePanel.transform.parent.GetComponent<RectTransform>());

    }



    /// <summary>
    /// Adds a count row and a time-left row when cooldownStr is non-empty and returns how many rows
    /// were added, 2 or 0, for the panel height. A reset 90 minutes ahead gives 1.5 hours, shown as
    /// "1.5 hours"; one 20 minutes 30 seconds ahead gives "20.5 minutes".
    /// </summary>
    private int setCooldownInfo(string cooldownStr, int cooldownCount, string title)
    {
        if (cooldownStr.Length > 0)
        {            
            string data = string.Empty;
            // Both texts mean nothing is on cooldown, so no date parsing is tried.
            if (cooldownStr.Equals("All cooldowns ready") || cooldownStr.Equals("--"))
            {
                data = "All Ready";
            }
            else
            {
                // Parsed as a date and compared with local now; a reset time already past gives a
                // negative value, which falls into the minutes branch.
                var timeleft = System.DateTime.Parse(cooldownStr).Subtract(System.DateTime.Now);
                if (timeleft.TotalHours < 1)
                {
                    data = System.Math.Round(timeleft.TotalMinutes, 1) + " minutes";
                }
                else
                {
                    data = System.Math.Round(timeleft.TotalHours, 1) + " hours";
                }
            }
            setRowData(title + " Cooldowns", cooldownCount.ToString());
            setRowData(title + " CD Ready in", data);
            return 2;
        }
        return 0;
    }

    public void help()
    {
        FindObjectOfType<DialogPanelScript>().showPanel("PvE Profile Search Help",
            "Hi, the information in this area is fetched from http://www.stormshield.one/ and requires an active internet connection to work.\n" +
            "If you have issues with a certain username please report it via the Feedback button.\n" +
            "We currently cannot find console players who have not linked their game with an EPIC account.\n" +
            "For information on how to create an Epic account or link your Epic account to your console account, please visit the official Fortnite website.\n" +
            "If you encounter an error, either in the App part or both, you can report it to us via the Feedback button in the main menu and we will handle the communication with Storm Shield One and see it fixed ASAP.\n" +
            "\nThanks in advance");
    }

    public void openSSOLink()
    {
        Application.OpenURL("http://www.stormshield.one/pve/");
    }

    /// <summary>
    /// Saves lastSearch under the key Processjson compares against, so later loads of this name
    /// also update AlertCDInfoScript.
    /// </summary>
    public void SetAsMyAccount()
    {
        PlayerPrefs.SetString("MY_PVE_ACCOUNT",lastSearch);
        ToastManager.Show("My Account set to: "+lastSearch,null);
    }
    public void scheduleResearch()
    {        
        // Passes -1 when research was capped, though the schedule button is hidden in that case.
        researchScript.setUncollectedInfo(resUnc.ToString());
    }
}
