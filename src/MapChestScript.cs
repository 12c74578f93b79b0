/*
 * Places point-of-interest markers on a map image from four coordinate lists, and swaps the map
 * sprite for a newer downloaded one. Each setter stores its list; when markers already exist and a
 * non-null list arrives, it destroys them so the next loadIfNeeded rebuilds them all. loadIfNeeded
 * builds the markers through load, compares the remote version passed to SetRemoteData with the
 * version kept in PlayerPrefs, and asks ImageCache for the image when the stored version is above
 * the bundled one. The sprite comes back through SpriteLoaded. All four setters must have received
 * non-null lists before loadIfNeeded runs, because load reads each list's Count.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;
using System; 
using UnityEngine.Events;

public class MapChestScript : MonoBehaviour, ImageCacheRequester
{

    /// <summary>
    /// Its sprite is replaced in SpriteLoaded when a newer map image arrives.
    /// </summary>
    public Image mapImage;
    public GameObject chestPrefab;
    public GameObject content;

    public MapFilterScript filter;

    /// <summary>
    /// True once load has built the markers; a setter that clears the markers sets it back to false
    /// so loadIfNeeded builds them again.
    /// </summary>
    bool isLoaded = false;
    /// <summary>
    /// Read by load without null checks, so every list must be set before loading.
    /// </summary>
    List<MapCoord> chestCoords;
    List<MapCoord> vendingCoords;
    List<MapCoord> ammoCoords;
    List<MapCoord> cartCoords;

    MapInfo mapInfo;

    /// <summary>
    /// Marker objects for each group, in the same order as their coordinate lists; filterList
    /// toggles them and clearContent empties them.
    /// </summary>
    List<GameObject> chests = new List<GameObject>();
    List<GameObject> vending = new List<GameObject>();
    List<GameObject> ammo = new List<GameObject>();
    List<GameObject> carts = new List<GameObject>();

    /// <summary>
    /// Version of the map image shipped with the app; used as the default whenever no version is
    /// stored yet.
    /// </summary>
    int bundledMapVersion = 3;

    public GameObject grid;
    public GameObject coords;

    public void loadIfNeeded()
    {
        if (!isLoaded)
        {
            load();
            if (mapInfo != null)
            {
                // Example: nothing stored gives 3; a remote version of 4 stores 4 and its URL, and
                // the check below then sees 4 > 3 and requests the image.
                int downloadedMapVersion = PlayerPrefs.GetInt("DownloadedVersion_Map", bundledMapVersion);
                Debug.Log("Local Map Version: " + downloadedMapVersion);
                Debug.Log("Remote Map Version: " + mapInfo.version);
                if (mapInfo.version > downloadedMapVersion)
                {
                    Debug.Log("Updating Map Preferences");
                    PlayerPrefs.SetInt("DownloadedVersion_Map", mapInfo.version);
                    PlayerPrefs.SetString("DownloadedUrl_Map", mapInfo.url);
                }
            }
            // Reads the stored value again, so a version saved in an earlier session also triggers
            // the request even when no remote info was set.
            if (PlayerPrefs.GetInt("DownloadedVersion_Map", bundledMapVersion) > bundledMapVersion)
            {
                Debug.Log("Downloaded Version higher than Bundled, Loading/Downloading new Map");
                // The result comes back through this object's SpriteLoaded or onError.
                ImageCache.GetInstance().GetSpriteFromURL(PlayerPrefs.GetString("DownloadedUrl_Map"), this);
            }
        }
    }

    public void onError(string message)
    {
        Debug.Log("Map Error: " + message);
    }

    public void SpriteLoaded(Sprite sprite, float width, float height, string loadedUrl)
    {
        Debug.Log("Map loaded from Cache");
        mapImage.sprite = sprite;
    }

    public void SetRemoteData(MapInfo mapInfo)
    {
        this.mapInfo = mapInfo;
    }

    public void setAmmoData(List<MapCoord> ammoCoords)
    {
        // A null list is still stored, but the existing markers and isLoaded are left as they are.
        if (ammoCoords != null) {
            if (isLoaded)
            {
                clearContent();
                isLoaded = false;
            }
        }

        this.ammoCoords = ammoCoords;
    }
    public void setCartData(List<MapCoord> cartCoords)
    {
        if (cartCoords != null)
        {
            if (isLoaded)
            {
                clearContent();
                isLoaded = false;
            }
        }

        this.cartCoords = cartCoords;
    }
    public void setChestData(List<MapCoord> chestCoords)
    {
        if (chestCoords != null)
        {
            if (isLoaded)
            {
                clearContent();
                isLoaded = false;
            }
        }

        this.chestCoords = chestCoords;
    }

    public void setVendingData(List<MapCoord> vendingCoords)
    {
        if (vendingCoords != null)
        {
            if (isLoaded)
            {
                clearContent();
                isLoaded = false;
            }
        }

        this.vendingCoords = vendingCoords;
    }

    private void clearContent()
    {
        // Walks backwards because DestroyImmediate removes each child at once, which would shift
        // the indexes of later children in a forward loop.
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
        chests.Clear();
        vending.Clear();
        ammo.Clear();
        carts.Clear();
    }

    public void updatePOIs()
    {
        // Group visibility follows the filter's flags; the grid lines and coordinate labels share
        // the single showGrid flag.
        filterList(chests, filter.showChests);
        filterList(vending, filter.showVending);
        filterList(carts, filter.showCarts);
        filterList(ammo, filter.showAmmo);
        grid.SetActive(filter.showGrid);
        coords.SetActive(filter.showGrid);
    }

    private void filterList(List<GameObject> target, bool value)
    {
        // Only the first item's state is checked, because a group's items are always toggled
        // together. Example: showChests false with the first chest active hides every chest; if
        // the first chest is already hidden, nothing changes.
        if (target.Count > 0 && target[0].activeSelf != value) {
            foreach (GameObject t in target)
            {
                t.SetActive(value);
            }
        }
    }

    private void load()
    {
        // Logging Count here and in the loops below requires all four lists to be set.
        Debug.Log("Chests: " + chestCoords.Count + "   Vending: " + vendingCoords.Count);
        for (int x = 0; x < chestCoords.Count; x++)
        {
            MapCoord coord = chestCoords[x];
            GameObject newChest = Instantiate(chestPrefab);
            // Chests pass a null type, while the other groups pass a type string to the same
            // prefab.
            newChest.GetComponent<MapChestPrefabScript>().init(coord, null);
            chests.Add(newChest);
            // Moves the origin from the corner to the content's centre, with lng as x and lat as
            // y. Example: lng 1500, lat 300 gives (476, -724).
            float xBased = (float)coord.lng - 1024;
            float yBased = (float)coord.lat - 1024;
            // With worldPositionStays false, the localPosition set next is measured relative to
            // content.
            newChest.transform.SetParent(content.transform, false);
            newChest.transform.localPosition = new Vector2(xBased, yBased);
            
        }

        for (int x = 0; x < vendingCoords.Count; x++)
        {
            MapCoord coord = vendingCoords[x];
            GameObject newVendingMachine = Instantiate(chestPrefab);
            newVendingMachine.GetComponent<MapChestPrefabScript>().init(coord, "vending");
            vending.Add(newVendingMachine);
            float xBased = (float)coord.lng - 1024;
            float yBased = (float)coord.lat - 1024;
            newVendingMachine.transform.SetParent(content.transform, false);
            newVendingMachine.transform.localPosition = new Vector2(xBased, yBased);
        }

        for (int x = 0; x < cartCoords.Count; x++)
        {
            MapCoord coord = cartCoords[x];
            GameObject newCart = Instantiate(chestPrefab);
            newCart.GetComponent<MapChestPrefabScript>().init(coord, "shoppingcart");
            carts.Add(newCart);
            float xBased = (float)coord.lng - 1024;
            float yBased = (float)coord.lat - 1024;
            newCart.transform.SetParent(content.transform, false);
            newCart.transform.localPosition = new Vector2(xBased, yBased);
        }

        for (int x = 0; x < ammoCoords.Count; x++)
        {
            MapCoord coord = ammoCoords[x];
            GameObject newAmmo = Instantiate(chestPrefab);
            newAmmo.GetComponent<MapChestPrefabScript>().init(coord, "ammobox");
            ammo.Add(newAmmo);
            float xBased = (float)coord.lng - 1024;
            float yBased = (float)coord.lat - 1024;
            newAmmo.transform.SetParent(content.transform, false);
            newAmmo.transform.localPosition = new Vector2(xBased, yBased);
        }

        // Set before updatePOIs so the current filters apply to the new markers right away.
        isLoaded = true;
        updatePOIs();
    }

    public void openURL()
    {
        Application.OpenURL("http://www.fortnitechests.info/");
    }

}
