/*
 * Opens a panel for one guide image. It shows a download message and asks ImageCache for the
 * sprite, passing itself as the requester. The cache then either draws the sprite through
 * SpriteLoaded or replaces the message through onError. The url kept by loadImage is what
 * SpriteLoaded compares against and what Share builds its link from, so loadImage must run before
 * either.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;
using TMPro;
using UnityEngine.Analytics;

public class FullImageScript : MonoBehaviour, ImageCacheRequester
{
    
    public TextMeshProUGUI title;
    public TextMeshProUGUI infoText;
    public Image image;
    public GameObject shareButton;
    public Tweener tweener;
    
    private string sectionName;
    private string url;

    private string SHARING_URL = "http://www.visual-guides.example/guide/?";

    public void loadImage(string sectionName, string url)
    {
        this.sectionName = sectionName;
        this.url = url;
        title.SetText(sectionName);
        // Clearing the sprite and size hides the previous guide's image while the new one
        // downloads.
        image.sprite = null;
        image.rectTransform.sizeDelta = new Vector2(0, 0);
        infoText.transform.parent.gameObject.SetActive(true);
        infoText.SetText("Attempting to download image...");
        ImageCache.GetInstance().GetSpriteFromURL(url, this);



        // Share is offered unless the operating-system string contains the API-26 text.
        shareButton.SetActive(isValidForShare());
        
        tweener.enabled = true;
    }

    private bool isValidForShare()
    {
        return SystemInfo.operatingSystem.Contains("API-26") == false;
    }
    public void Share()
    {
        // Only the last path segment is sent: for a url ending in guides/map.png the link gets
        // f=map.png.
        var strs = url.Split('/');
        var filename = strs[strs.Length - 1];
        var strUrl = SHARING_URL + "f=" +filename;
        var message = "Check out this Fortnite " + sectionName + " Visual Guide!";
        // In the editor the link is only opened. On devices an analytics event with the section
        // name is logged and the native share sheet is shown.
        if (Application.isEditor)
        {
            Application.OpenURL(strUrl);
        }
        else
        {
            
            var eventKey = "ShareVisualGuide";
            var eventValues = new Dictionary<string, object> {{"section",sectionName}};
            Analytics.CustomEvent(eventKey, eventValues);
            
            VoxelBusters.NativePlugins.ShareSheet _shareSheet = new VoxelBusters.NativePlugins.ShareSheet();
            _shareSheet.Text        = message;
            _shareSheet.URL         = strUrl;
            NPBinding.UI.SetPopoverPointAtLastTouchPosition();
            NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
        }
    }
    /// <summary>
    /// Called when the share sheet closes; the result is not inspected.
    /// </summary>
    private void FinishedSharing(VoxelBusters.NativePlugins.eShareResult _result) {
        Debug.Log("Finished sharing");
    }

    /// <summary>
    /// The message passed in is ignored. The panel stays open with this fixed text in place of the
    /// progress text.
    /// </summary>
    public void onError(string message)
    {
        infoText.SetText("Failed to download image, make sure you have an active internet connection, if it persist, please report it. Thanks!");
    }

    /// <summary>
    /// Scales the sprite to 1.5 times the reported size, so a 400x300 image is drawn at 600x450.
    /// An image for an earlier guide, still downloading when another was opened, is dropped.
    /// </summary>
    public void SpriteLoaded(Sprite sprite, float width, float height, string loadedUrl)
    {
        if (!loadedUrl.Equals(url)) return;
        image.sprite = sprite;
        image.rectTransform.sizeDelta = new Vector2(width * 1.5f, height *1.5f);
        infoText.transform.parent.gameObject.SetActive(false);
        LayoutRebuilder.ForceRebuildLayoutImmediate(image.transform.parent.gameObject.GetComponent<RectTransform>());
        // Need to do this weird magic.. Work on size changing while open otherwise
        image.GetComponent<RectTransform>().localPosition = new Vector3(1600,-1600);
    }
}
