/*
 * Builds a titled group of shop tiles. Each init creates one tile from the prefab for every item
 * under content, hands the item to PvPSalePrefabScript, then resizes content's parent to fit. An
 * empty list only sets a "No Sales Found" title and returns, leaving the expiry text and the size
 * unchanged.
 */
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SalesGroupPrefabScript : MonoBehaviour {
    public TextMeshProUGUI title;
    public TextMeshProUGUI expires;
    public GameObject content;
    public GameObject prefab;


    public void init(string groupName, List<SSOPvPSale> sales) {
        if (sales.Count == 0) {
            title.SetText("No Sales Found for " + groupName);
            return;
        }

        // The whole group takes its expiry from the first sale; DateTime.Parse uses the current
        // culture and throws on text it cannot read.
        DateTime dt = DateTime.Parse(sales[0].expires_at);
        TimeSpan timeSpan = dt.Subtract(DateTime.Now);
        string expire = "Expires in ";

        // Whole hours include the days. Example: 1 day 3 h 20 min shows as "27 hours, 20 minutes".
        // A time already past gives negative minutes.
        if (timeSpan.TotalHours >= 1) {
            expire += (int)timeSpan.TotalHours + " hours, ";
        }
        expire += timeSpan.Minutes + " minutes";

        title.SetText(groupName);
        expires.SetText(expire);

        foreach (SSOPvPSale sale in sales) {
            GameObject pref = Instantiate(prefab);
            pref.GetComponent<PvPSalePrefabScript>().init(sale);
            pref.transform.SetParent(content.transform, false);
        }

        // The height comes from the prefab, the item count and the layout group, plus a fixed 180,
        // and is applied to content's parent rather than to content.
        float height = SizeHelper.CalculateHeight(prefab, sales.Count, content.GetComponent<VerticalLayoutGroup>(), 0);
        Debug.Log("Height: " + height);
        float contentHeight = height + 180;

        RectTransform rect = content.transform.parent.GetComponent<RectTransform>();
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight);

    }

    public void init(string groupName, List<CosmeticsResponse> sales) {
        if (sales.Count == 0) {
            title.SetText("No Sales Found for " + groupName);
            return;
        }

        title.SetText(groupName);


        // The cache setting is read once for every tile in the group.
        bool useCachedImg = isSettingEnabled("USE_CACHE_COSM");

        foreach (CosmeticsResponse sale in sales) {
            GameObject pref = Instantiate(prefab);
            // The third argument marks each tile as a sale item, and autoLoad keeps its default of
            // true, so every tile starts its image fetch at once.
            pref.GetComponent<PvPSalePrefabScript>().init(sale, useCachedImg, true);
            pref.transform.SetParent(content.transform, false);
        }

        float height = SizeHelper.CalculateHeight(prefab, sales.Count, content.GetComponent<VerticalLayoutGroup>(), 0);
        Debug.Log("Height: " + height);
        float contentHeight = height + 180;

        RectTransform rect = content.transform.parent.GetComponent<RectTransform>();
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight);

    }

    /// <summary>
    /// A key that was never saved counts as enabled because the default is 1, and any stored value
    /// other than 1 disables it.
    /// </summary>
    public bool isSettingEnabled(string key) {
        return PlayerPrefs.GetInt(key, 1) == 1;
    }

    /// <summary>
    /// Same text rule as init: days count as hours, and hours are shown only when positive.
    /// </summary>
    public void SetExpire(string expires_at) {
        // Example: an expiry 45 minutes away gives "Expires in 45 minutes", with no hours part.
        DateTime dt = DateTime.Parse(expires_at);
        TimeSpan timeSpan = dt.Subtract(DateTime.Now);
        string expire = "Expires in ";

        if (timeSpan.TotalHours >= 1) {
            expire += (int)timeSpan.TotalHours + " hours, ";
        }
        expire += timeSpan.Minutes + " minutes";
        expires.SetText(expire);
    }
}
