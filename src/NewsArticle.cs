/*
 * Serializable news feed: NewsData holds an update stamp and articles, each with a title, message,
 * link, post stamp, type and game mode.
 */
using System.Collections.Generic;

[System.Serializable]
public class NewsArticle
{
    public string title;
    public string message;
    public string url;
    public string posted;
    public string type;
    public string gameMode;
}

[System.Serializable]
public class NewsData
{
    public string updated;
    public List<NewsArticle> news;
}
