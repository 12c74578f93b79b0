/*
 * Shows one shop tile with a rarity background, a title, a price with an optional currency icon
 * and the item image, and opens a larger image dialog on tap. Each init overload records
 * expectedUrl and asks ImageCache for the sprite, passing the tile itself as the requester.
 * SpriteLoaded accepts only a result whose URL matches expectedUrl, so a reused tile ignores
 * images for an item it no longer shows. With autoLoad off, init queries only the cache, and a tap
 * starts the download.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PvPSalePrefabScript : MonoBehaviour, ImageCacheRequester {
    public TextMeshProUGUI title;
    public TextMeshProUGUI price;
    public Image skinImg;
    public Image bg;
    public Image priceIcon;
    public RectTransform baseRect;


    private Sprite sprite;
    private float width;
    private float height;
    private string galleryUrl;
    /// <summary>
    /// This is false on the first init and set true at the end of every init, so later inits clear
    /// the old image first.
    /// </summary>
    private bool reUsing;
    private bool isSale;
    private bool isUpcoming;
    private bool autoLoad;
    private bool useCache;
    private string imgId;
    /// <summary>
    /// Set while a tap-triggered download is pending, so that further taps do not start more
    /// requests; onError clears it.
    /// </summary>
    private bool isLoading;

    /// <summary>
    /// Holds the URL of the image this tile currently wants, which SpriteLoaded compares with the
    /// loaded URL.
    /// </summary>
    private string expectedUrl = string.Empty;

    public void init(CosmeticsResponse saleItem, bool useCache = true, bool isSale = false, bool autoLoad = true) {

        bg.sprite = SpriteResolver.GetRarityCard(saleItem.rarity);
        this.isSale = isSale;
        isUpcoming = false;
        isLoading = false;
        this.autoLoad = autoLoad;
        this.useCache = useCache;

        imgId = saleItem.id;
        galleryUrl = saleItem.images.gallery;

        title.SetText(saleItem.name);
        price.SetText(saleItem.price);

        // On reuse, shows a placeholder (the loading sprite if a download will start, the unknown
        // sprite otherwise) and destroys the previous sprite, so clicked cannot show the old
        // item's image.
        if (reUsing) {
            skinImg.sprite = autoLoad ? SpriteResolver.GetLoading() : SpriteResolver.GetUnknown();
            Destroy(sprite);
            sprite = null;
        }
        expectedUrl = saleItem.images.icon;
        if (autoLoad) {
            loadExpectedImage();
        } else {
            loadCachedOnly();
        }

        string pIcon = saleItem.priceIcon;

        // pIcon must not be null here, and only the three known values show an icon.
        if (pIcon.Equals("vbucks")) {
            priceIcon.sprite = Resources.Load<Sprite>("images/Shared/vbucks");
            priceIcon.gameObject.SetActive(true);
        } else if (pIcon.Equals("vip")) {
            priceIcon.sprite = Resources.Load<Sprite>("images/Shared/icon_vip");
            priceIcon.gameObject.SetActive(true);
        } else if (pIcon.Equals("fip")) {
            priceIcon.sprite = Resources.Load<Sprite>("images/Shared/icon_fip");
            priceIcon.gameObject.SetActive(true);
        } else {
            priceIcon.gameObject.SetActive(false);
        }

        // Moves the price text left to make room when the icon is visible: x is -105 with the icon
        // and -10 without it.
        price.GetComponent<RectTransform>().anchoredPosition = new Vector2(
            priceIcon.gameObject.activeSelf ? -105 : -10,
            0
        );
        reUsing = true;
    }

    /// <summary>
    /// Used when autoLoad is off; the download path is loadExpectedImage, which clicked reaches.
    /// </summary>
    private void loadCachedOnly() {
        ImageCache.GetInstance().GetSpriteFromCache(expectedUrl, this);
    }

    /// <summary>
    /// useCache chooses between the cached fetch and the uncached fetch of the same URL.
    /// </summary>
    private void loadExpectedImage() {
        if (useCache) {
            ImageCache.GetInstance().GetSpriteFromURL(expectedUrl, this);
        } else {
            ImageCache.GetInstance().GetSpriteFromURLUncached(expectedUrl, this);
        }
    }

    public void init(CosmeticUpcoming upcoming, bool useCache = true, bool autoLoad = true) {
        isUpcoming = true;
        isSale = false;
        galleryUrl = null;
        isLoading = false;

        this.autoLoad = autoLoad;
        this.useCache = useCache;

        if (reUsing) {
            skinImg.sprite = autoLoad ? SpriteResolver.GetLoading() : SpriteResolver.GetUnknown();
            Destroy(sprite);
            sprite = null;
        }
        // The id is taken from the image URL by getImgId and may be null.
        imgId = getImgId(upcoming);
        Debug.Log("ImgId: " + imgId);


        bg.sprite = SpriteResolver.GetRarityCard(upcoming.rarity);
        title.SetText(upcoming.name);
        price.SetText(string.Empty);
        priceIcon.gameObject.SetActive(false);

        expectedUrl = upcoming.imgUrl;
        if (autoLoad) {
            loadExpectedImage();
        } else {
            loadCachedOnly();
        }

        reUsing = true;
    }

    /// <summary>
    /// Returns the first '/'-separated segment that is exactly 24 characters long, or null if there
    /// is none; only the length is checked.
    /// </summary>
    private string getImgId(CosmeticUpcoming upcoming) {
        string[] split = upcoming.imgUrl.Split(new char[] { '/' });
        foreach (string str in split) {
            if (str.Length == 24) {
                return str;
            }
        }
        return null;
    }

    /// <summary>
    /// This overload does not reset the previous sprite; it expects the sale's own image, so
    /// SpriteLoaded accepts the result for saleItem.path.
    /// </summary>
    public void init(SSOPvPSale saleItem) {

        isUpcoming = false;
        isSale = false;
        imgId = null;
        galleryUrl = null;

        // Hides the rarity background, which this overload never sets.
        bg.gameObject.SetActive(false);
        title.SetText(saleItem.title);
        price.SetText(saleItem.final_price);
        expectedUrl = saleItem.path;
        // This fetch always goes through the cache, whatever useCache holds.
        ImageCache.GetInstance().GetSpriteFromURL(saleItem.path, this);
    }

    /// <summary>
    /// When images load on tap and none is present yet, the first tap starts the download and shows
    /// the loading sprite. That tap does not open the dialog because sprite is still null, so a
    /// later tap after SpriteLoaded opens it.
    /// </summary>
    public void clicked() {
        if (!autoLoad && sprite == null) {
            if (isLoading) {
                return;
            }
            loadExpectedImage();
            isLoading = true;
            skinImg.sprite = SpriteResolver.GetLoading();
        }
        if (sprite != null) {
            // Passes the stored size, gallery URL and item flags to the dialog, which must exist
            // in the scene.
            FindObjectOfType<QuickImageDialogScript>().Show(sprite, width, height, galleryUrl, isSale, isUpcoming, imgId);
        }
    }

    public void onError(string message) {
        Debug.Log(message);
        // A failed download shows the tile as before the tap, and another tap tries again.
        isLoading = false;
        skinImg.sprite = autoLoad ? SpriteResolver.GetLoading() : SpriteResolver.GetUnknown();
    }

    /// <summary>
    /// Stores the sprite and its size only when loadedUrl matches expectedUrl; a result for a
    /// reused tile's earlier item arrives with a different URL and is dropped.
    /// </summary>
    public void SpriteLoaded(Sprite sprite, float width, float height, string loadedUrl) {
        if (expectedUrl.Equals(loadedUrl)) {
            skinImg.sprite = sprite;
            this.sprite = sprite;
            this.width = width;
            this.height = height;
        }
    }
}
