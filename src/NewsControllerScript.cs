/*
 * Downloads a news JSON file and creates one article button per entry under one of four content
 * containers, chosen by article type. UpdateNews clears the containers and starts getNews. The
 * loading flag blocks overlapping fetches, and hasNews lets openAndLoad skip a reload once news is
 * present. Start fetches automatically unless the AUTO_NEWS preference is 0. Only these automatic
 * fetches set the "new" icons, by comparing the file's updated stamp with the last one stored.
 */
using IngameDebugConsole;
using MaterialUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class NewsControllerScript : MonoBehaviour
{

    private static string NEWS_URL = "https://news.companion.example/trackerdata/news.json";
    public TextMeshProUGUI logText;
    public GameObject ytContent, forumContent, insiderContent, announceContent, newsArticlePrefab;

    public GameObject newIcon, newIcon2;

    public WhiteCat.Tween.Tweener tweener;

    private bool loading = false, hasNews = false;

    private void Start()
    {
        // A preference that was never stored counts as on.
        if(PlayerPrefs.GetInt("AUTO_NEWS", 1) == 1)
        {
            UpdateNews(true);
        }
    }

    public void openAndLoad()
    {
        if (!hasNews)
        {
            UpdateNews(false);
        }
        // Opening the panel counts as reading the news, so both new icons are hidden.
        newIcon.SetActive(false);
        newIcon2.SetActive(false);
        tweener.enabled = true;
    }

    public void UpdateNews(bool auto = false)
    {
        // A call made while a fetch is still waiting is ignored; getNews clears the flag once the
        // response arrives.
        if (loading) return;
        loading = true;
        clearContent();
        StartCoroutine(getNews(auto));
    }

    public IEnumerator getNews(bool auto)
    {
        logText.SetText("Fetching news...");
        // The ticks value changes with every request, so a cache keyed on the full URL cannot
        // serve an older file.
        WWW www = new WWW(NEWS_URL + "?t=" + DateTime.Now.Ticks);
        yield return www;

        if (www.error == null || www.error.Length == 0)
        {
            Processjson(www.text, auto);
        }
        else
        {
            logText.SetText("ERROR: " + www.error + " | " + www.text);
        }
        loading = false;
    }

    private void Processjson(string json, bool auto)
    {
        NewsData newsData = JsonUtility.FromJson<NewsData>(json);
        List<NewsArticle> news = newsData.news;
        Debug.Log("News: " + news.Count);
        foreach (NewsArticle article in news)
        {
            GameObject newButton = Instantiate(newsArticlePrefab);
            newButton.GetComponent<NewsPrefabScript>().init(article);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            newButton.transform.SetParent(getParentContent(article.type).transform, false);
        }
        // Container heights are recomputed only after every article has been added.
        SizeHelper.AdjustHeight(ytContent);
        SizeHelper.AdjustHeight(forumContent);
        SizeHelper.AdjustHeight(insiderContent);
        SizeHelper.AdjustHeight(announceContent);
        hasNews = true;
        logText.SetText("Found " + news.Count + " news.");
        if (auto)
        {
            // isNew both tests the stamp and stores it.
            bool newNews = isNew(newsData.updated);
            newIcon.SetActive(newNews);
            newIcon2.SetActive(newNews);
        }
    }

    private bool isNew(string updated)
    {
        // Example: with "A" stored and "B" in the file, "B" is stored and true is returned; the
        // next automatic fetch of "B" returns false.
        if(PlayerPrefs.GetString("LAST_NEWS_UPDATED", string.Empty).Equals(updated)) 
        { 
            return false; 
        }
        else
        {
            PlayerPrefs.SetString("LAST_NEWS_UPDATED", updated);
            return true;
        }
    }

    private GameObject getParentContent(string type)
    {
        if (type.Equals("Youtube")){ return ytContent; }
        if (type.Equals("Forums")) { return forumContent; }
        if (type.Equals("Announcement")) { return announceContent; }
        if (type.Equals("FortniteInsider")) { return insiderContent; }
        return null;
    }

    private void clearContent()
    {
        for (int i = ytContent.transform.childCount - 1; i >= 0; i--)
        {
            // Each loop runs from the last child back to index 0, because DestroyImmediate removes
            // a child at once and shifts the later indices.
            DestroyImmediate(ytContent.transform.GetChild(i).gameObject);
        }
        for (int i = forumContent.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(forumContent.transform.GetChild(i).gameObject);
        }
        for (int i = insiderContent.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(insiderContent.transform.GetChild(i).gameObject);
        }
        for (int i = announceContent.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(announceContent.transform.GetChild(i).gameObject);
        }
    }
}
