/*
 * Loads a PvP leaderboard from a remote API and shows up to 50 ranked rows. The three dropdowns
 * (type, platform, metric) build the request URL through getPlatform and getMetric. fetchData
 * downloads the board, unwraps the top-level JSON array through getJsonArray, and fills a pool of
 * row objects. expectedUrl lets only the most recent request update the view. getStatValue chooses
 * which field of each entry is shown beside the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WhiteCat.Tween;
using UnityEngine.Analytics;

public class SSOLeaderboardScript : MonoBehaviour
{
    public Dropdown typeDD, platformDD, metricDD;
    public TextMeshProUGUI logText, lbTitle;

    public GameObject lbRowPrefab, content;

    public Tweener tweener;
    public PvPProfileStatsPrefabScript statsScript;

    private string BASEURL = "http://api.stormshield.one/pvp/";

    /// <summary>
    /// A pool of 50 row scripts, created on the first successful load and reused afterwards.
    /// </summary>
    private List<LeaderboardEntryScript> entries = new List<LeaderboardEntryScript>();

    // The board last asked for; a reply for an earlier choice is dropped.
    private string expectedUrl;

    /// <summary>
    /// Starts a new fetch on every dropdown change. Earlier fetches that are still running drop
    /// their replies through the expectedUrl check.
    /// </summary>
    public void DDChanged()
    {
        StartCoroutine(fetchData());
        // Strips the word "Only" from the platform label, so that, for example, "X Only" is logged
        // as "X".
        string platform = platformDD.options[platformDD.value].text.Replace("Only", string.Empty).Trim();
        string custom = "LeadboardQuery";
        Dictionary<string, object> analyticsDictionary = new Dictionary<string, object>();
        analyticsDictionary.Add("platformSearch", platform);
        Analytics.CustomEvent(custom, analyticsDictionary);
    }

    public void loadAndShow()
    {
        // Enables the panel tweener straight away, without waiting for the reply, and the rows
        // fill in when fetchData finishes.
        StartCoroutine(fetchData());
        tweener.enabled = true;
    }

    public IEnumerator fetchData()
    {
        logText.SetText("Retrieving data...");
        string type = typeDD.options[typeDD.value].text;
        string platform = platformDD.options[platformDD.value].text.Replace("Only", string.Empty).Trim();
        string metric = metricDD.options[metricDD.value].text;
        lbTitle.SetText("Leaderboard - " + type + " - " + platform + " - " + metric);

        // URL shape is type/platform/metric.json, with the type lowercased. For example, a type
        // "Solo", a platform label containing a slash and the metric "Kills" give
        // …/solo/all/kills.json.
        string endUrl = BASEURL + type.ToLower() + "/" + getPlatform(platform) + "/" + getMetric(metric) + ".json";
        print("LBURL: " + endUrl);
        expectedUrl = endUrl;
        WWW www = new WWW(endUrl);
        yield return www;
        // If another fetch has started since this one, its URL has replaced expectedUrl, so this
        // reply is thrown away. Two fetches for the same board both pass this check.
        if (endUrl != expectedUrl) { www.Dispose(); yield break; }
        if (www.error == null || www.error.Length == 0)
        {
            string json = www.text;
            // A reply without the array counts as an empty result.
            List<SSOALeaderboardEntry> answer = new List<SSOALeaderboardEntry>(getJsonArray<SSOALeaderboardEntry>(json) ?? new SSOALeaderboardEntry[0]);
            if (answer.Count == 0)
            {
                logText.SetText("Empty result, please report.");
                www.Dispose();
                yield break;
            }

            if (entries.Count == 0)
            {
                // The pool is built only once. Later loads reuse these rows and just switch them
                // on or off.
                for (int i = 0; i < 50; i++)
                {
                    GameObject go = Instantiate(lbRowPrefab);
                    go.GetComponent<LeaderboardEntryScript>().setScript(statsScript);
                    entries.Add(go.GetComponent<LeaderboardEntryScript>());
                    go.transform.SetParent(content.transform, false);
                }
            }

            for (int i = 0; i < 50; i++)
            {
                // Rows beyond the reply's length are hidden. For example, a reply of 30 entries
                // shows ranks 1–30 and hides rows 31–50.
                if (i < answer.Count)
                {
                    if (!entries[i].gameObject.activeSelf)
                    {
                        entries[i].gameObject.SetActive(true);
                    }
                    string value = getStatValue(metric, answer[i]);
                    // Rank is the position in the reply plus one, so the server's order decides
                    // the ranking.
                    entries[i].init(answer[i], i + 1, value);
                }
                else
                {
                    entries[i].gameObject.SetActive(false);
                }
            }
            logText.SetText("Leaderboard loaded.");
        }
        else
            logText.SetText("ERROR: " + www.error + " | " + www.text);
        www.Dispose();
    }

    /// <summary>
    /// Maps the metric label to the entry field shown in the row. Labels not listed fall back to
    /// wins.
    /// </summary>
    private string getStatValue(string metric, SSOALeaderboardEntry entry)
    {
        switch (metric)
        {
            case "Wins":
                {
                    return entry.wins + "";
                }
            case "Win %":
                {
                    return entry.win_percentage + "%";
                }
            case "Top 10/5/3":
                {
                    return entry.second_place + "";
                }
            case "Top 25/12/6":
                {
                    return entry.third_place + "";
                }
            case "Score":
                {
                    return entry.score + "";
                }
            case "Kills":
                {
                    return entry.kills + "";
                }
            case "K/D Ratio":
                {
                    return entry.kd_ratio + "";
                }
            case "Kills/Match":
                {
                    return entry.kills_per_match + "";
                }
            case "Matches":
                {
                    return entry.matches_played + "";
                }
            default:
                {
                    return entry.wins + "";
                }
        }
    }

    /// <summary>
    /// Turns a dropdown label into the metric part of the URL. Labels not listed are simply
    /// lowercased, so "Score" becomes "score".
    /// </summary>
    private string getMetric(string metric)
    {
        switch (metric)
        {
            case "Win %":
                {
                    return "win_percentage";
                }
            case "Top 10/5/3":
                {
                    return "second_place";
                }
            case "Top 25/12/6":
                {
                    return "third_place";
                }
            case "K/D Ratio":
                {
                    return "kd_ratio";
                }
            case "Kills/Match":
                {
                    return "kills_per_match";
                }
            case "Matches":
                {
                    return "matches_played";
                }
            default:
                return metric.ToLower();
        }
    }

    private string getPlatform(string platform)
    {
        // Any platform label with a slash asks for the combined board. Other labels are used in
        // lowercase.
        if (platform.Contains("/"))
        {
            return "all";
        }
        return platform.ToLower();
    }

    public void help()
    {
        FindObjectOfType<DialogPanelScript>().showPanel(
            "PvP Leaderboard Help",
            "Hi, the information in this area is fetched from http://www.stormshield.one/ and requires an active internet connection to work.\nUse the drop down menus to change the type of leaderboard you wish to see.\nTap the '...' more button to see all the Player stats.\nIf you encounter an error, either in the App part or both, you can report it to us via the Feedback button in the main menu and we will handle the communication with Storm Shield One and see it fixed ASAP.\n\nThanks in advance");
    }
    public void openSSOLink()
    {
        Application.OpenURL("http://www.stormshield.one/pvp/");
    }

    [Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }
    /// <summary>
    /// JsonUtility cannot parse a top-level array, so the reply is wrapped in an object with an
    /// "array" field. For example, "[{…}]" becomes "{ \"array\": [{…}]}". A reply with no array
    /// leaves the field null, and fetchData treats that as an empty result.
    /// </summary>
    public static T[] getJsonArray<T>(string json)
    {
        string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }
}
