/*
 * Shows the store's featured and daily items in two sale groups. refresh first tries the shop API
 * through getNewValuesFNBR; on status 200 it builds both groups from that reply and then fetches
 * the stats API only to set their expiry times. When the shop reply fails or throws,
 * getNewValues(false) builds the groups from the stats API's PvP sales instead. featured and daily
 * hold the groups built from the shop reply and are the state the expiry fetch checks before it
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WhiteCat.Tween;
using TMPro;
using MaterialUI;
using UnityEngine.Analytics;

public class SSOPvPSalesScript : MonoBehaviour
{
    
    /// <summary>
    /// Stats API reply used both for the fallback list and for the expiry times.
    /// </summary>
    private static string url = "http://api.stormshield.one/v2/api.json";
        
    public TextMeshProUGUI logText;

    public Tweener dialogTweener;

    public GameObject refreshButton;

    public GameObject content;

    public GameObject saleGroupPrefab;

    SalesGroupPrefabScript featured;
    SalesGroupPrefabScript daily;

    /// <summary>
    /// Only the first show loads data; later shows just open the dialog, and refresh reloads on
    /// demand.
    /// </summary>
    private bool firstShow = true;
    public void show()
    {
        if (firstShow)
        {
            refresh();
            firstShow = false;
        }
        dialogTweener.enabled=true;
    }
    /// <summary>
    /// Clearing featured and daily makes any expiry fetch still running skip its update.
    /// </summary>
    public void refresh()
    {
        
        clearContent();
        featured = null;
        daily = null;
        logText.SetText("Refreshing sales data...");
        StartCoroutine(getNewValuesFNBR());
        var eventParams = new Dictionary<string, object>() { { "type", "PvP" } };
        Analytics.CustomEvent("ViewStore", eventParams);
    }

    /// <summary>
    /// forExpire true only fetches expiry times for existing groups, so the refresh button is left
    /// alone; false is a full load that hides the button while it runs.
    /// </summary>
    public IEnumerator getNewValues(bool forExpire)
    {
        if (!forExpire)
        {
            Debug.Log("Getting New Values");
            refreshButton.SetActive(false);            
        }
        
        WWW www = new WWW(url);
        yield return www;
        Debug.Log("WWW Complete");
        if ((www.error == null || www.error.Length == 0))
        {
            // Yielding the nested IEnumerator runs Processjson inside this coroutine before
            // Dispose.
            yield return Processjson(www.text, forExpire);
        }
        else
        {
            logText.SetText("ERROR: " + www.error + " | " + www.text);
        }
        www.Dispose();
        if (!forExpire)
        {
            refreshButton.SetActive(true);
        }
    }

    public IEnumerator getNewValuesFNBR()
    {
        Debug.Log("Getting New Values");
        refreshButton.SetActive(false);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("x-api-key", "YOUR_FNBR_API_KEY");
        WWW www = new WWW("https://fnbr.co/api/shop",null,headers);
        yield return www;
        Debug.Log("WWW Complete");
        if ((www.error == null || www.error.Length == 0))
        {
            yield return ProcessjsonFNBR(www.text);
        }
        else
        {
            logText.SetText("ERROR: " + www.error + " | " + www.text);
        }        
        www.Dispose();
        refreshButton.SetActive(true);
    }

    /// <summary>
    /// The content stays hidden while the groups are built and is shown once sized.
    /// </summary>
    private IEnumerator ProcessjsonFNBR(string data)
    {
        content.SetActive(false);
        try
        {
            ShopResponse shop = JsonUtility.FromJson<ShopResponse>(data);
            Debug.Log("Status: " + shop.status);
            if (shop.status == 200)
            {
                Debug.Log("Processing Weekly");
                var featuredObject = Instantiate(saleGroupPrefab);
                featured = featuredObject.GetComponent<SalesGroupPrefabScript>();
                featured.init("Featured", shop.data.featured);
                featuredObject.transform.SetParent(content.transform, false);
                Debug.Log("Processing Daily");
                var dailyObject = Instantiate(saleGroupPrefab);
                daily = dailyObject.GetComponent<SalesGroupPrefabScript>();
                daily.init("Daily", shop.data.daily);
                dailyObject.transform.SetParent(content.transform, false);

                SizeHelper.AdjustHeight(content);
                content.SetActive(true);                

                int totalElements = shop.data.featured.Count + shop.data.daily.Count;
                Debug.Log("Total Count: " + totalElements);
                logText.SetText("Found " + totalElements + " items for sale.");
                // The groups exist now, so this second fetch only sets their expiry times.
                StartCoroutine(getNewValues(true));
            }
            else
            {
                // Any status other than 200 falls back to the stats API, and the status is logged
                // as an analytics event.
                StartCoroutine(getNewValues(false));                
                var eventParams = new Dictionary<string, object>() { { "status", shop.status } };
                Analytics.CustomEvent("FNBR Failed", eventParams);
            }
        }
        catch(System.Exception e)
        {

            Debug.Log(e);
            // An exception may come after a group was created, so that group goes first and the
            // fallback builds the whole list.
            clearContent();
            featured = null;
            daily = null;
            StartCoroutine(getNewValues(false));
        }
        // The yield sits after the try block because C# does not allow yield return inside a try
        // that has a catch.
        yield return null;
        Debug.Log("Process FNBR Json Done.");
    }

    /// <summary>
    /// forExpire only updates expiry times on groups that exist; otherwise it builds both groups
    /// from the PvP sales, with weekly shown as Featured.
    /// </summary>
    private IEnumerator Processjson(string data, bool forExpire)
    {
        // A refresh has cleared the groups this expiry fetch was for; the new load makes its own.
        if (forExpire && (daily == null || featured == null))
        {
            yield break;
        }
        if(!forExpire)
        {
            content.SetActive(false);
        }
        try
        {
            SSOResponsePvP response = JsonUtility.FromJson<SSOResponsePvP>(data);
            List<SSOPvPSale> dailyList = response.pvp_sales.daily;
            List<SSOPvPSale> weeklyList = response.pvp_sales.weekly;            
            // These fallback groups are not stored in featured or daily, so a later expiry fetch
            // skips them.
            if (daily==null || featured==null)
            {
                Debug.Log("Processing Weekly");
                var featuredObject = Instantiate(saleGroupPrefab);
                featuredObject.GetComponent<SalesGroupPrefabScript>().init("Featured", weeklyList);
                featuredObject.transform.SetParent(content.transform, false);
                Debug.Log("Processing Daily");
                var dailyObject = Instantiate(saleGroupPrefab);
                dailyObject.GetComponent<SalesGroupPrefabScript>().init("Daily", dailyList);
                dailyObject.transform.SetParent(content.transform, false);

                SizeHelper.AdjustHeight(content);
                content.SetActive(true);

                int totalElements = dailyList.Count + weeklyList.Count;
                Debug.Log("Total Count: " + totalElements);
                logText.SetText("Found " + totalElements + " items for sale.");
            }
            else
            {
                Debug.Log("Setting Expires");
                // Uses the first item's expiry for each group; an empty list throws and ends in
                // the error text.
                daily.SetExpire(dailyList[0].expires_at);
                featured.SetExpire(weeklyList[0].expires_at);
            }
            
        }
        catch (System.Exception e)
        {
            logText.SetText("Error reading data: " + e.Message);
        }        
        // Yield after the try block for the same C# rule as in ProcessjsonFNBR.
        yield return null;
    }


    public void help()
    {
        FindObjectOfType<DialogPanelScript>().showPanel("Battle Royale Store","The information in this area is fetched from fnbr.co and stormshield.one , it requires an active internet connection to work. " +
            "If any of the information seems incorrect you can always double check with the sites. " +
            "If you find an error, either in the App part or both, you can report it to us via the Feedback button in the main menu and we will handle the communication with the sites.\n\n" +
            "Please note that images may be missing if the sale recently changed, try again later.\n" +
            "\nThanks in advance");
    }



    /// <summary>
    /// Goes backwards because DestroyImmediate removes each child at once.
    /// </summary>
    private void clearContent()
    {
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }
}
