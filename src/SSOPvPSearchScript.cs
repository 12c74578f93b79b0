/*
 * Looks up a player's PvP stats by name over HTTP, shows them and keeps a favorites list.
 * searchProfile checks the input and starts getNewValues, which downloads the profile JSON and
 * hands it to Processjson. Processjson shows or rejects the profile, sets the favorite buttons,
 * configures the filter through setupFiltering and passes the profile to the compare script. When
 * the reply is marked stale, getNewValuesTimed waits and fetches again; the shared retries count
 * and retry handle limit and cancel those repeats. Favorites are stored as JSON in PlayerPrefs and
 * mirrored into three dropdowns.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class SSOPvPSearchScript : MonoBehaviour
{
    public TMP_InputField tmpIF;
    public TextMeshProUGUI logText;
    public TextMeshProUGUI nameInput;
    public GameObject searchButton;
    public GameObject addButton;
    public GameObject removeButton;
    public GameObject profileHelp;
    public GameObject errorHelp;
    public GameObject shareButton;
    public Dropdown favDD;
    public Dropdown favDD1;
    public Dropdown favDD2;
    public PvPProfileFilterScript filter;
    public GameObject filterContainer;
    public PvPProfileStatsPrefabScriptV2 mainStats;
    /// <summary>
    /// PlayerPrefs key for the favorites JSON, read by loadFavorites and rewritten by addFavorite
    /// and removeFavorite.
    /// </summary>
    private string FAV_KEY = "PVP_FAV_JSON_DATA";

    private string BASEURL = "http://api.stormshield.one/pvp/stats/";


    /// <summary>
    /// One option list shared by all three dropdowns. Index 0 is the "- Favorites -" placeholder,
    /// so favorite n sits at index n.
    /// </summary>
    List<Dropdown.OptionData> favOptions;

    /// <summary>
    /// Set to the typed name on every reply, then to the server's spelling once a profile loads.
    /// Favorites, messages and sharing all use it.
    /// </summary>
    private string lastSearch;

    /// <summary>
    /// Stale-data refetches done for the current search; searchProfile resets it to zero.
    /// </summary>
    private int retries;

    /// <summary>
    /// The pending stale-data refresh, which a new search ends.
    /// </summary>
    private Coroutine retry;

    /// <summary>
    /// Stats of the loaded profile, read again by applyFiltering whenever the filter changes.
    /// </summary>
    private SSOPvPStatsHolder currentStats;

    /// <summary>
    /// Filter values are used directly as positions in these arrays, so 0 means solo and pc.
    /// </summary>
    private string[] kinds = { "solo", "duos", "squads" };
    private string[] platforms = { "pc", "xb1", "ps4" };
    private string SHARING_URL = "http://www.statsapp.example/stats/?player=";

    public SSOPvPCompareScript compareScript;

    // Start is called before the first frame update
    void Start()
    {
        addButton.SetActive(false);
        removeButton.SetActive(false);
        profileHelp.SetActive(false);
        errorHelp.SetActive(false);
        mainStats.gameObject.SetActive(false);
        shareButton.SetActive(false);
        filter.init(this);
        updateDD();
        // Passing null resets the filter with every mode and platform off and hides its container
        // until a profile loads.
        setupFiltering(null);
    }

    /// <summary>
    /// Rebuilds the three dropdowns from the stored favorites and puts each back on the
    /// placeholder.
    /// </summary>
    private void updateDD(){

        favDD.ClearOptions();
        favDD1.ClearOptions();
        favDD2.ClearOptions();

        favOptions = new List<Dropdown.OptionData>();
        favOptions.Add(new Dropdown.OptionData("- Favorites -"));

        var favs = loadFavorites();

        foreach (var fav in favs)
        {
            favOptions.Add(new Dropdown.OptionData(fav));

        }

        favDD.AddOptions(favOptions);
        favDD1.AddOptions(favOptions);
        favDD2.AddOptions(favOptions);
        favDD.value = 0;
        favDD1.value = 0;
        favDD2.value = 0;

    }

    private List<string> loadFavorites()
    {
        var jsonStr = PlayerPrefs.GetString(FAV_KEY, string.Empty);

        if(jsonStr.Length == 0)
        {
            return new List<string>();
        }
        else
        {
            var data = JsonUtility.FromJson<PvPFavHolder>(jsonStr);
            return data.favorites;

        }
    }

    public void searchProfile(){
        profileHelp.SetActive(false);
        errorHelp.SetActive(false);
        filterContainer.SetActive(false);
        mainStats.gameObject.SetActive(false);
        shareButton.SetActive(false);
        var username = nameInput.text.Trim();
        if(username.Length == 0){
            logText.SetText("Input Field Empty...");
            return;
        }
        Analytics.CustomEvent("ProfileSearch", new Dictionary<string, object>
        {
            {"type", "PvP" }
        });

        // A new search ends an earlier profile's pending refresh and starts the stale-data retry
        // count again from zero.
        if (retry != null) StopCoroutine(retry);
        retries = 0;
        logText.SetText("Retrieving data from Storm Shield One...");
        // The search button stays hidden until the search ends: a load, an error, a no-profile or
        // no-stats reply, or the stale retries running out.
        searchButton.SetActive(false);
        StartCoroutine(getNewValues(username));
    }

    public void addFavorite(){
        var favs = loadFavorites();
        // After a load this is the server's spelling of the name; the whole list is saved and the
        // dropdowns are rebuilt.
        favs.Add(lastSearch);
        var favHolder = new PvPFavHolder(favs);
        var jsonStr = JsonUtility.ToJson(favHolder);
        PlayerPrefs.SetString(FAV_KEY, jsonStr);
        logText.SetText("Favorite Added...");
        addButton.SetActive(false);

        updateDD();

    }

    public void removeFavorite(){

        var favs = loadFavorites();
        // The remove button shows for the profile that was searched, so that name is removed.
        favs.Remove(lastSearch);
        var favHolder = new PvPFavHolder(favs);
        var jsonStr = JsonUtility.ToJson(favHolder);
        PlayerPrefs.SetString(FAV_KEY, jsonStr);
        logText.SetText("Favorite Removed...");
        removeButton.SetActive(false);

        updateDD();

    }

    public void favoriteChanged(int index){

        if(index == 0){
            return;
        }
        tmpIF.text = favOptions[index].text;
        removeButton.SetActive(true);
        addButton.SetActive(false);
        logText.SetText("Search field set to Favorite...");
        searchProfile();
    }

    public IEnumerator getNewValues(string searchName)
    {
        addButton.SetActive(false);
        removeButton.SetActive(false);

        // Stats stay on screen while the same name is fetched again, as in a stale refresh. They
        // are hidden only when a different name is searched, and the comparison ignores case.
        if(lastSearch != null && !lastSearch.ToLower().Equals(searchName.ToLower())){
            mainStats.gameObject.SetActive(false);
        }

        // EscapeURL turns a space into "+", which is swapped for "%20" to form a path segment. For
        // example, "a b" ends the URL as "a%20b.json".
        var escapedUrl = BASEURL + WWW.EscapeURL(searchName).Replace("+", "%20") + ".json";
        print("EURL: " + escapedUrl);
        WWW www = new WWW(escapedUrl);
        yield return www;
        if (www.error == null || www.error.Length == 0)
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

    IEnumerator getNewValuesTimed(string username, int waitTime){

        // Ends after three refetches. The first stale reply waits 2 s and later ones wait 4 s,
        // while retries goes 1, 2, 3. A fourth stale reply reaches this check and shows the
        // failure message.
        if(retries == 3){
            logText.SetText("<color=\"red\">Unable to get updated data at this time (tried 3 times).</color>");
            searchButton.SetActive(true);
            yield break;
        }           

        for(var i = 0; i < waitTime; i++){
            logText.SetText("<color=\"red\">Profile found with old data, refreshing in " + (waitTime-i) + ".</color>");
            yield return new WaitForSeconds(1);
        }
        retries++;
        // Running getNewValues inside this coroutine keeps the whole refetch under the retry
        // handle, so a new search can stop it.
        yield return getNewValues(username);
    }

    void Processjson(string text, string searchName){

        var profile = JsonUtility.FromJson<SSOPvPProfile>(text);

        var foundFavorite = false;
        // Checked against the typed name first, so the remove button is already set when the reply
        // holds no profile.
        foreach(var ddf in favOptions){
            if(ddf.text.Equals(searchName)){
                foundFavorite = true;
                break;
            }
        }
        removeButton.SetActive(foundFavorite);
        lastSearch = searchName;


        if(profile.username == null || profile.username.Length == 0){

            logText.SetText("No Profile found...");
            profileHelp.SetActive(true);
            searchButton.SetActive(true);
            return;
        }

        // A profile with no lifetime stats, or with zero matches played, is treated as having no
        // stats.
        if(profile.stats.lifetime == null || profile.stats.lifetime.matches_played == 0)
        {
            logText.SetText("No stats found for profile.");
            searchButton.SetActive(true);
            return;
        }


        // Stale data is still shown below while the refetch runs alongside, waiting 2 seconds the
        // first time and 4 seconds after that.
        if(profile.stale){
            retry = StartCoroutine(getNewValuesTimed(profile.username, retries > 0 ? 4 : 2));
        }

        currentStats = profile.stats;
        lastSearch = profile.username;


        // While a stale refresh is pending, the loaded message and the search button wait.
        if(!profile.stale){
            logText.SetText("Profile Loaded: " + profile.username);
            searchButton.SetActive(true);
        }

        foundFavorite = false;
        // Checked again with the server's spelling, and this result decides the add and remove
        // buttons below.
        foreach(var ddf in favOptions){
            if(ddf.text.Equals(lastSearch)){
                foundFavorite = true;
                break;
            }
        }

        //Setup Filtering (profile.stats contains kind/categories)
        setupFiltering(profile.stats.categories);

        //Setup stats (profile.stats contains lifetime)
        mainStats.gameObject.SetActive(true);

        shareButton.SetActive(isValidForShare());

        addButton.SetActive(!foundFavorite);
        removeButton.SetActive(foundFavorite);

        compareScript.setProfile1(profile);

    }

    private bool isValidForShare(){
        return !SystemInfo.operatingSystem.Contains("API-26");
    }

    /// <summary>
    /// With the total selected, lifetime stats are shown. Otherwise the first category matching the
    /// chosen mode and platform is loaded; a missing pair leaves the previous stats on screen and
    /// only writes a message.
    /// </summary>
    public void applyFiltering(){

        if(filter.isTotalSelected()){
            mainStats.load(currentStats.lifetime);
        }
        else {


            var kindIndex = filter.getSquadValue();
            var platformIndex = filter.getPlatformValue();

            var kind = kinds[kindIndex];
            var platform = platforms[platformIndex];
            Debug.Log("View Stats: " + kind + " - " + platform);

            SSOPvPStats categoryStats = null;
            foreach(var cs in currentStats.categories){
                if(cs.kind.Equals(kind) && cs.platform.Equals(platform)){
                    categoryStats = cs;
                    break;
                }
            }

            if(categoryStats == null)
            {
                logText.SetText(lastSearch + " has no stats for " + kind + " on " + platform);
            }
            else {
                mainStats.load(categoryStats);
            }
        }
    }

    /// <summary>
    /// Collects which modes and platforms appear in the categories: modes are matched by substring,
    /// platforms exactly. The filter is reset with these flags and, for a real list, applied at
    /// once so the view matches it.
    /// </summary>
    private void setupFiltering(List<SSOPvPStats> stats){
        var hasSolo = false;
        var hasDuo = false;
        var hasSquads = false;
        var hasPC = false;
        var hasXB = false;
        var hasPS = false;

        if(stats != null){

            foreach(var cat in stats){
                var kind = cat.kind;
                var platform = cat.platform;
                if(kind.Contains("solo")){
                    hasSolo = true;
                }

                if(kind.Contains("duos")){
                    hasDuo = true;
                }

                if(kind.Contains("squads")){
                    hasSquads = true;
                }

                if(platform.Equals("pc")){
                    hasPC = true;
                }

                if(platform.Equals("ps4")){
                    hasPS = true;
                }

                if(platform.Equals("xb1")){
                    hasXB = true;
                }
            }
        }


        filter.reset(hasSolo, hasDuo, hasSquads, hasPC, hasXB, hasPS);



        filterContainer.SetActive(stats != null);



        if(stats != null){
            applyFiltering();
        }
        
    }
      
    public void Share() {

        string stringToPost = SHARING_URL + WWW.EscapeURL(lastSearch).Replace("+", "%20");
        string initialText = "Check out " + lastSearch + " Fortnite Stats!"; 
        // In the editor the link opens directly. On a device an analytics event is sent and the
        // native share sheet opens with the text and link.
        if (Application.isEditor) {
            Application.OpenURL(stringToPost);
        }
        else {

            Analytics.CustomEvent("ShareStats", new Dictionary<string, object>
            {
                {"mode", "pvp" }
            });

            var shareIntentObject = new ShareSheet{
                Text                            =   initialText,
                URL                             =   stringToPost,
            };

            NPBinding.UI.SetPopoverPointAtLastTouchPosition();
            NPBinding.Sharing.ShowView(shareIntentObject, FinishedSharing);
        }

    }

    private void FinishedSharing(eShareResult _result) {
        Debug.Log("Finished sharing");
    }

    public void help(){
        FindObjectOfType<DialogPanelScript>().showPanel("Profile Search Help", 
           "The information in this area is fetched from http://www.stormshield.one/ and requires an active internet connection to work.\n"
           + "The stormshield.one webpage also has graphs showing the difference over time.\n"

           + "We currently cannot find console players who have not linked their game with an EPIC account.\n"
           + "For information on how to create an Epic account or link your Epic account to your console account, please visit the official Fortnite website.\n"
           + "The compare function will only show stats for matching platforms and squad type.\n"
           + "If you encounter an error, either in the App part or both, you can report it to us via the Feedback button in the main menu and we will handle the communication with Storm Shield One and see it fixed ASAP.\n\n"
           + "Thanks in advance");
    }

    public void openSSOLink(){
        Application.OpenURL("http://www.stormshield.one/pvp/");
    }
}
