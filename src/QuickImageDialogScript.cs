/*
 * Shows a cosmetic image in a dialog, first with the sprite passed in and then with a larger
 * gallery image loaded from a URL, and offers sharing with a chosen message. Show sets the state
 * the other methods read: the sale and upcoming flags, the image id and the gallery URL. The image
 * cache calls back into SpriteLoaded or onError. Share turns the dropdown choice into a message id
 * through getMessageId.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class QuickImageDialogScript : MonoBehaviour, ImageCacheRequester
{

    public Image image;
    public GameObject shareButton;
    public WhiteCat.Tween.Tweener tweener;
    public TextMeshProUGUI botText;
    public Dropdown shareDD;
    private double maxWidth = 1000;
    private double minWidth = 256;
    private string currentGallery;
    private bool isSale;
    private bool isUpcoming;
    private string imgId;
    private List<string> messages;
    private List<Dropdown.OptionData> categoryOptions;
    private string SHARING_URL = "http://www.sharing-host.example/sharing?code=";

    /// <summary>
    /// The message texts are looked up by index in setupDD and by text in getMessageId, so their
    /// order must stay as it is.
    /// </summary>
    public QuickImageDialogScript()
    {
        List<string> messages = new List<string>();
        messages.Add("No Sharing Message");
        messages.Add("Check out this upcoming cosmetic!");
        messages.Add("I want this one!");
        messages.Add("This is my favorite");
        messages.Add("Please buy this for me");
        messages.Add("Can't wait to get this one");
        messages.Add("This is what you see when I take you out");
        messages.Add("This is something you would use");
        messages.Add("Is on sale today!");
        this.messages = messages;
    }

    public void onError(string message)
    {
        botText.SetText("Failed to load a better image.");
    }

    public void Show(Sprite sprite, float width, float height, string galleryUrl, bool isSale, bool isUpcoming, string imgId )
    {
        this.isSale = isSale;
        this.isUpcoming = isUpcoming;
        this.imgId = imgId;
        botText.SetText(string.Empty);
        currentGallery = galleryUrl;
        // Sharing needs an image id, and the share button is hidden when the OS string contains
        // "API-26".
        bool shouldShow = imgId != null && isValidForShare();
        shareButton.SetActive(shouldShow);
        if (shouldShow)
        {
            setupDD();
        }
        // Scales the size so the width falls between 256 and 1000, keeping the aspect ratio and
        // truncating to whole numbers. For example, 2000 by 1000 becomes 1000 by 500, and 128 by
        // 64 becomes 256 by 128.
        if (width > maxWidth)
        {
            double resizeFactor = maxWidth / width;
            Debug.Log("Resize Factor: " + resizeFactor);
            width = (int)(width * resizeFactor);
            height = (int)(height * resizeFactor);
            Debug.Log("Resized Width: " + width + " - Height: " + height);
        }
        if (width < minWidth)
        {
            double resizeFactor = minWidth / width;
            Debug.Log("Resize Factor: " + resizeFactor);
            width = (int)(width * resizeFactor);
            height = (int)(height * resizeFactor);
            Debug.Log("Resized Width: " + width + " - Height: " + height);
        }
        image.sprite = sprite;
        image.rectTransform.sizeDelta = new Vector2(width, height);
        // A gallery URL of ten characters or fewer is treated as absent, and no load starts.
        if ( galleryUrl != null && galleryUrl.Length > 10)
        {
            botText.SetText("Loading Gallery Image...");
            ImageCache.GetInstance().GetSpriteFromURLUncached(galleryUrl, this);
        }
        
        tweener.enabled = true;
    }

    private bool isValidForShare()
    {
        return !SystemInfo.operatingSystem.Contains("API-26");
    }

    /// <summary>
    /// Builds the share options with "No Sharing Message" first. For a sale, the sale and "buy"
    /// messages follow; for an upcoming item, the upcoming message; otherwise, the "buy" message.
    /// The same five general messages come last. An upcoming item preselects option 1, its upcoming
    /// message.
    /// </summary>
    private void setupDD()
    {
        shareDD.ClearOptions();
        categoryOptions = new List<Dropdown.OptionData>();
        categoryOptions.Add( new Dropdown.OptionData(messages[0]));
        if ( isSale)
        {
            categoryOptions.Add(new Dropdown.OptionData(messages[8]));
            categoryOptions.Add(new Dropdown.OptionData(messages[4]));
        } else if (isUpcoming)
        {
            categoryOptions.Add(new Dropdown.OptionData(messages[1]));
        } else
        {
            categoryOptions.Add(new Dropdown.OptionData(messages[4]));
        }
        categoryOptions.Add(new Dropdown.OptionData(messages[2]));
        categoryOptions.Add(new Dropdown.OptionData(messages[3]));
        categoryOptions.Add(new Dropdown.OptionData(messages[5]));
        categoryOptions.Add(new Dropdown.OptionData(messages[6]));
        categoryOptions.Add(new Dropdown.OptionData(messages[7]));
        shareDD.AddOptions(categoryOptions);
        if (isUpcoming)
        {
            shareDD.value = 1;
        } else
        {
            shareDD.value = 0;
        }
    }

    public void SpriteLoaded(Sprite sprite, float width, float height, string loadedUrl)
    {
        // Results for any URL other than the latest requested gallery are ignored, so a slow load
        // from an earlier Show cannot replace the current image.
        if (loadedUrl.Equals(currentGallery))
        {
            botText.SetText(string.Empty);
            // The loaded image is always scaled to exactly 1000 wide, whether up or down. For
            // example, 500 by 400 becomes 1000 by 800.
            double resizeFactor = maxWidth / width;
            Debug.Log("Resize Factor: " + resizeFactor);
            width = (int)(width * resizeFactor);
            height = (int)(height * resizeFactor);
            Debug.Log("Resized Width: " + width + " - Height: " + height);
            image.sprite = sprite;
            image.rectTransform.sizeDelta = new Vector2(width, height);
        }
    }

    public void Share()
    {
        // For example, a sale item with "Is on sale today!" selected gives type 1 and message id
        // 8, so the link ends in "1-8-" plus the image id. In the editor the link is only opened;
        // on devices, analytics are sent and the native share sheet is shown.
        int imgType = (isUpcoming) ? 2 : 1;
        int messageId = getMessageId();
        string url = SHARING_URL +  imgType + "-" + messageId + "-" + imgId;
        if (Application.isEditor) { 
        Application.OpenURL(url);
        } else
        {
            string shareMessage = string.Empty;
            // Message id 0, the "No Sharing Message" option, falls back to a fixed default text.
            if (messageId > 0)
            {
                shareMessage = categoryOptions[shareDD.value].text;
            } else
            {
                shareMessage = "Check out this Fortnite Cosmetic!";
            }
            string customEvent = "ShareCosmetic";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("sharing",imgId);
            parameters.Add("isUpcoming", isUpcoming);
            parameters.Add("isSale", isSale);
            parameters.Add("messageId", messageId);
            Analytics.CustomEvent(customEvent, parameters);
            ShareSheet shareSheet = new ShareSheet();
            shareSheet.Text = shareMessage;
            shareSheet.URL = url;
            NPBinding.UI.SetPopoverPointAtLastTouchPosition();
            NPBinding.Sharing.ShowView(shareSheet, FinishedSharing);
        }
        
    }

    void FinishedSharing(eShareResult _result)
    {
        Debug.Log("Finished sharing");
    }

    /// <summary>
    /// Maps the selected option text back to its index in messages, which is the id sent in the
    /// link and in analytics. Text that is not found gives 0.
    /// </summary>
    private int getMessageId()
    {
        string selectedMessage = categoryOptions[shareDD.value].text;
        for( int i = 0; i < messages.Count; i++)
        {
            if (messages[i].Equals(selectedMessage))
            {
                return i;
            }
        }
        return 0;
    }
}
