/*
 * Compares the PvP stats of two players side by side. Each slot is searched on its own:
 * getNewValues clears the cards, downloads the profile and hands it to Processjson, which rejects
 * empty or stale profiles and stores a fresh one in profile1 or profile2. performCompare builds
 * cards only once both slots hold a profile: one for lifetime stats, then one for each category
 * the two players share by kind and platform. Stale data is downloaded again through
 * getNewValuesTimed, using one retries count for both slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MaterialUI;
using UnityEngine.Analytics;


public class SSOPvPCompareScript : MonoBehaviour
{
    private const string BASEURL = "http://api.stormshield.one/pvp/stats/";

    public TextMeshProUGUI logText;
    public TextMeshProUGUI nameInput1;
    public TextMeshProUGUI nameInput2;
    public TMP_InputField tmpIF1;
    public TMP_InputField tmpIF2;
    public GameObject searchButton1;
    public GameObject searchButton2;
    public Dropdown favDD1;
    public Dropdown favDD2;
    public GameObject pvpCompareStatsPrefab;

    public GameObject statsContent;

    private int retries = 0;
    
    /// <summary>
    /// Kept across searches, so searching one slot keeps the other's profile and the comparison
    /// reruns with the latest of each.
    /// </summary>
    private SSOPvPProfile profile1;
    private SSOPvPProfile profile2;
    /// <summary>
    /// Index 0 is the dropdown's first entry and is ignored; another entry fills the input and
    /// searches slot 1.
    /// </summary>
    public void favoriteChanged1(int index)
    {
        if (index == 0)
        {
            return;
        }
        tmpIF1.text = favDD1.options[index].text;        
        searchProfile(true);
    }
    public void favoriteChanged2(int index)
    {
        if (index == 0)
        {
            return;
        }
        tmpIF2.text = favDD2.options[index].text;
        searchProfile(false);
    }

    /// <summary>
    /// Takes an already loaded profile for slot 1, so only player 2 needs searching before a
    /// comparison.
    /// </summary>
    public void setProfile1(SSOPvPProfile profile)
    {
        this.profile1 = profile;
        tmpIF1.text = profile.username;
    }

    public void searchProfile(bool player1)
    {
        string searchName = player1?nameInput1.text.Trim():nameInput2.text.Trim();
        if (searchName.Length == 0)
        {
            logText.SetText("Input Field Empty...");
            return;
        }
        var eventParams = new Dictionary<string, object>() { { "type", "PvP" } };
        Analytics.CustomEvent("CompareSearch", eventParams);
        retries = 0;
        logText.SetText("Retrieving data from Storm Shield One...");
        // Both buttons are hidden, so neither slot can start a second download while one runs.
        enabledSearch(false);
        StartCoroutine(getNewValues(searchName,player1));
    }
    private void enabledSearch(bool value)
    {
        searchButton1.SetActive(value);
        searchButton2.SetActive(value);
    }
    public IEnumerator getNewValues(string searchName,bool player1)
    {
        // The old cards go before each download; performCompare rebuilds them from both stored
        // profiles.
        clearContent();
        // EscapeURL encodes a space as "+", which becomes "%20" in the path segment.
        string escapedUrl = BASEURL + WWW.EscapeURL(searchName).Replace("+", "%20") + ".json";
        print("EURL: " + escapedUrl);
        WWW www = new WWW(escapedUrl);
        yield return www;
        if ((www.error == null || www.error.Length == 0))
        {
            try
            {
                Processjson(www.text, player1);
            }
            catch (System.Exception e)
            {
                // A reply that is not a profile, such as an error page, must not leave the search
                // buttons hidden.
                Debug.Log(e);
                logText.SetText("ERROR: " + e.Message);
                enabledSearch(true);
            }
        }
        else
        {
            logText.SetText("ERROR: " + www.error + " | " + www.text);
            enabledSearch(true);            
        }
        www.Dispose();
    }

    /// <summary>
    /// Counts down in the log text, then downloads again for the same slot; after three attempts
    /// the search buttons are shown again.
    /// </summary>
    IEnumerator getNewValuesTimed(string username, int waitTime, bool player1)
    {
        if (retries == 3)
        {                        
            logText.SetText("<color=\"red\">Unable to get updated data at this time (tried 3 times).</color>");
            enabledSearch(true);
            yield break;
        }
        for (int i = 0; i < waitTime; i++)
        {            
            logText.SetText("<color=\"red\">Profile found with old data, refreshing in " + (waitTime - i) + ".</color>");
            yield return new WaitForSeconds(1);
        }
        retries++;
        yield return getNewValues(username,player1);
    }


    void Processjson(string text,bool player1)
    {
        
        SSOPvPProfile deserializedProfile = JsonUtility.FromJson<SSOPvPProfile>(text);
        if (deserializedProfile.username == null || deserializedProfile.username.Length == 0)
        {            
            logText.SetText("No Profile found...");
            enabledSearch(true);
            return;
        }
        
        // A profile with no lifetime block or zero matches played has nothing to compare and is
        // not stored.
        if (deserializedProfile.stats.lifetime==null || deserializedProfile.stats.lifetime.matches_played == 0)
        {
            logText.SetText("No stats found for profile.");
            enabledSearch(true);
            return;
        }

        // Returns before storing, so a stale profile never reaches the comparison; the wait is 2
        // seconds at first and 4 later.
        if (deserializedProfile.stale)
        {
            StartCoroutine(getNewValuesTimed(deserializedProfile.username, retries > 0 ? 4 : 2,player1));
            return;
        }
        if (player1)
        {
            profile1 = deserializedProfile;
        }
        else
        {
            profile2 = deserializedProfile;
        }
        if (!deserializedProfile.stale)
        {
            logText.SetText("Profile Found: " + deserializedProfile.username);
            enabledSearch(true);
        }
        performCompare();
    }

    /// <summary>
    /// Cards are parented with SetParent(false) so they keep the prefab's local layout.
    /// </summary>
    private void performCompare()
    {
        if (profile1 != null && profile2 != null)
        {
            logText.SetText(profile1.username + " vs " + profile2.username);
            int elements = 0;
            var lifetimeCard = Instantiate(pvpCompareStatsPrefab);
            lifetimeCard.GetComponent<PvPCompareProfilePrefabScript>().load(profile1.stats.lifetime, profile1.username, profile2.stats.lifetime, profile2.username);            
            lifetimeCard.transform.SetParent(statsContent.transform, false);
            elements++;
            // Both category lists are sorted first so the category cards follow the order of that
            // type's comparison.
            profile1.stats.categories.Sort();
            profile2.stats.categories.Sort();
            // Every pair with the same kind and platform gets a card; a category only one player
            // has is left out.
            foreach (var ss1 in profile1.stats.categories)
            {
                foreach (var ss2 in profile2.stats.categories)
                {
                    if (ss1.kind.Equals(ss2.kind) && ss1.platform.Equals(ss2.platform)) {
                        var categoryCard = Instantiate(pvpCompareStatsPrefab);
                        categoryCard.GetComponent<PvPCompareProfilePrefabScript>().load(ss1, profile1.username, ss2, profile2.username);
                        categoryCard.transform.SetParent(statsContent.transform, false);
                        elements++;
                    }
                }
            }
            
            // Container height is 500 plus 850 per card; lifetime and three shared categories give
            // 500 + 4 × 850 = 3900.
            int cardHeight = 850;     
            statsContent.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 500 + cardHeight*elements);
            statsContent.transform.parent.GetComponent<RectTransform>().anchoredPosition= new Vector2(0, 0);
            
        }
        else
        {
            if (profile1 == null)
            {
                logText.SetText("No Player 1 yet...");
            }
            else if (profile2 == null)
            {
                logText.SetText("No Player 2 yet...");
            }
        }
        
    }

    /// <summary>
    /// Goes backwards because DestroyImmediate removes the child at once, shifting the later
    /// indices.
    /// </summary>
    private void clearContent()
    {
        for (int i = statsContent.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(statsContent.transform.GetChild(i).gameObject);
        }
    }

}
