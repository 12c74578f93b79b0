using TMPro;
using UnityEngine;

/// <summary>
/// One news article: title, message and date. A tap opens the article.
/// </summary>
public class NewsPrefabScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI message;
    public TextMeshProUGUI date;

    private NewsArticle article;

    public void init(NewsArticle article)
    {
        this.article = article;
        title.SetText(article.title);
        message.SetText(article.message);
        date.SetText(article.posted);
    }

    public void clicked()
    {
        Application.OpenURL(article.url);
    }
}
