/*
 * Logs a SocialFollow analytics event naming the platform, then opens that platform's page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class SocialScript : MonoBehaviour
{
    private const string FB_URL = "https://www.facebook.com/SyrerexDevelopment/";
    private const string TWITTER_URL = "https://twitter.com/SyrerexDev";

    public void openFB()
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("platform", "facebook");
        Analytics.CustomEvent("SocialFollow", d);
        Application.OpenURL(FB_URL);
    }

    public void openTwitter()
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("platform", "twitter");
        Analytics.CustomEvent("SocialFollow", d);
        Application.OpenURL(TWITTER_URL);
    }
}
