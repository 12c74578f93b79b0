/*
 * Browses cosmetic items by type and rarity, plus a separate upcoming list, using either a
 * recycling list manager or a plain one. setData must supply the data before a Show method runs.
 * Each Show method sets a title, a type filter and a default rarity, and setup then hides rarity
 * boxes with no matching items and builds the list for that rarity. Only a count goes to the list
 * manager, and items are filled later by index through updatePrefab. Two toggles store cache and
 * auto-load choices in PlayerPrefs, which are read again each time a list is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WhiteCat.Tween;

public class CosmeticsListScript : MonoBehaviour, ListUserInterface {

    public GameObject[] rarityBoxes;
    public TextMeshProUGUI title;
    public GameObject rarityPanel;
    public RectTransform scrollView;

    public GameObject contentDynamic;
    public GameObject content;
    public GameObject prefab;
    public Toggle toggle;
    public Toggle toggleAuto;
    public ListManagerDynamic listManagerDynamic;
    public ListManager listManager;
    /// <summary>
    /// Chooses the manager and content root: the dynamic path hides and reuses children, while the
    /// other path destroys them.
    /// </summary>
    public bool useDynamicList = false;
    public Tweener tweener;

    /// <summary>
    /// After a list is built, exactly one of these two lists is non-null, which tells updatePrefab
    /// which kind of item to load.
    /// </summary>
    List<CosmeticsResponse> currentItems;
    List<CosmeticUpcoming> currentItemsUpcoming;

    CosmeticsData data;

    Color baseColor;
    Color selectedColor;

    int rarityIndex;
    string titleStr;

    string CACHE_KEY = "USE_CACHE_COSM";
    string AUTO_KEY = "AUTO_LOAD_COSM";
    bool useCache = true;
    bool autoLoad = true;

    List<string> typeFilter = new List<string>();

    // Start is called before the first frame update
    void Start() {
        ColorUtility.TryParseHtmlString("#444444FF", out baseColor);
        ColorUtility.TryParseHtmlString("#C31A1AFF", out selectedColor);
        // load paints the initial frame with the parsed selected color, so the colors are parsed
        // first.
        load();
    }

    public void ShowOutfits() {
        String title = "Outfits";
        List<String> types = new List<String>();
        types.Add("outfit");
        int defaultRarity = 4;
        setup(title, types, defaultRarity);
    }
    public void ShowBackpacks() {
        String title = "Back Blings";
        List<String> types = new List<String>();
        types.Add("backpack");
        int defaultRarity = 4;
        setup(title, types, defaultRarity);
    }
    public void ShowSkydives() {
        String title = "Skydives";
        List<String> types = new List<String>();
        types.Add("skydive");
        int defaultRarity = 2;
        setup(title, types, defaultRarity);
    }
    public void ShowLoadingScreens() {
        String title = "Loading Screens";
        List<String> types = new List<String>();
        types.Add("loading");
        int defaultRarity = 1;
        setup(title, types, defaultRarity);
    }
    public void ShowGliders() {
        String title = "Gliders";
        List<String> types = new List<String>();
        types.Add("glider");
        // Gliders cover two item types, so both go into the filter.
        types.Add("umbrella");
        int defaultRarity = 4;
        setup(title, types, defaultRarity);
    }
    public void ShowEmotes() {
        String title = "Emotes";
        List<String> types = new List<String>();
        types.Add("emote");
        int defaultRarity = 3;
        setup(title, types, defaultRarity);
    }
    public void ShowPickaxes() {
        String title = "Pickaxes";
        List<String> types = new List<String>();
        types.Add("pickaxe");
        int defaultRarity = 3;
        setup(title, types, defaultRarity);
    }
    public void ShowEmoji() {
        String title = "Emojis";
        List<String> types = new List<String>();
        types.Add("emoji");
        int defaultRarity = 1;
        setup(title, types, defaultRarity);
    }
    public void ShowSprays() {
        String title = "Sprays";
        List<String> types = new List<String>();
        types.Add("spray");
        int defaultRarity = 1;
        setup(title, types, defaultRarity);
    }

    /*
     * Create List of Items with rarity type and list of cosmetic types
     */
    void setup(String title, List<String> filterTypes, int defaultRarity) {
        showRarity(true);
        this.titleStr = title;
        this.typeFilter = filterTypes;

        adjustRarities();

        // Used as an index into rarityBoxes, so defaultRarity must be a valid box index.
        rarityClicked(defaultRarity);
        tweener.enabled = true;
    }

    /*
     * Go through the rarities and check to see which ones we have
     * Disable if not possible
     * Turn off if only one available
     */
    void adjustRarities() {
        // Collects the rarity strings present for the current types; only the five lowercase names
        // checked below switch a box on.
        HashSet<string> rarities = new HashSet<string>();
        foreach(CosmeticsResponse res in data.cosmetics) {
            if(typeFilter.Contains(res.type)) {
                rarities.Add(res.rarity);
            }
        }

        rarityBoxes[0].SetActive( rarities.Contains("common"));
        rarityBoxes[1].SetActive( rarities.Contains("uncommon"));
        rarityBoxes[2].SetActive( rarities.Contains("rare"));
        rarityBoxes[3].SetActive( rarities.Contains("epic"));
        rarityBoxes[4].SetActive( rarities.Contains("legendary"));

        // With a single rarity the picker is hidden. Otherwise the boxes' parent layout is rebuilt
        // now, so the visible boxes close up in this frame.
        if(rarities.Count == 1) {
            showRarity(false);
        } else {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rarityBoxes[0].transform.parent.GetComponent<RectTransform>());
        }
    }

    void createContent() {
        List<CosmeticsResponse> itemsOfCurrentRarity = new List<CosmeticsResponse>();
        // Lowercased to match item.rarity; for example, if the index names "Epic", items with
        // rarity "epic" are selected.
        String rarity = ColorResolveScript.getRarityForRarityInt(rarityIndex).ToLower();
        foreach (CosmeticsResponse item in data.cosmetics) {
            if(typeFilter.Contains(item.type) && rarity.Equals(item.rarity)) {
                itemsOfCurrentRarity.Add(item);
            }
        }
        addContent(itemsOfCurrentRarity);
    }

    public void ShowLeaked() {
        showRarity(false);
        title.SetText("Upcoming / Leaked");

        useCache = isSettingEnabled(CACHE_KEY);
        autoLoad = isSettingEnabled(AUTO_KEY);

        // Upcoming items skip the rarity filter, so the picker is hidden and the list holds all of
        // them.
        currentItemsUpcoming = data.upcoming;
        currentItems = null;

        if(useDynamicList) {
            deactiveContent();
            listManagerDynamic.Init(this, currentItemsUpcoming.Count);
        } else {
            clearContent();
            listManager.Init(this, currentItemsUpcoming.Count);
        }

        tweener.enabled = true;
    }

    void addContent(List<CosmeticsResponse> items) {

        // Settings are reread on every build, so a toggle change applies to the next list.
        useCache = isSettingEnabled(CACHE_KEY);
        autoLoad = isSettingEnabled(AUTO_KEY);

        this.currentItems = items;
        this.currentItemsUpcoming = null;

        if(useDynamicList) {
            deactiveContent();
            listManagerDynamic.Init(this, items.Count);
        } else {
            clearContent();
            listManager.Init(this, items.Count);
        }
    }

    public void ReorderItemsByPos(float normPos) {
        if(useDynamicList) {
            listManagerDynamic.ReorderItemsByPos(normPos);
        } else {
            listManager.ReorderItemsByPos(normPos);
        }
    }

    void deactiveContent() {
        // Children are only deactivated here, and updatePrefab activates each instance it fills.
        for( int i = contentDynamic.transform.childCount -1; i >= 0; i--) {
            contentDynamic.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void updatePrefab(int index, GameObject prefabInstance) {
        Debug.Log("Updating Prefab: " + index);
        // Both branches activate the instance only after filling it, so entries hidden by
        // deactiveContent reappear once they hold new data.
        if(currentItems != null) {
            prefabInstance.GetComponent<PvPSalePrefabScript>().init(currentItems[index], useCache, false, autoLoad);
            if(!prefabInstance.activeSelf) {
                prefabInstance.SetActive(true);
            }
        }

        if(currentItemsUpcoming != null) {
            prefabInstance.GetComponent<PvPSalePrefabScript>().init(currentItemsUpcoming[index], useCache, autoLoad);
            if(!prefabInstance.activeSelf) {
                prefabInstance.SetActive(true);
            }
        }
    }

    void showRarity(bool show) {
        rarityPanel.SetActive(show);
        // A top offset of -365 leaves room for the rarity panel, and -140 lets the scroll view
        // grow into that space.
        scrollView.offsetMax = new Vector2(0, (show ? -365 : -140)); // Adjust panel size
    }

    public void setData(CosmeticsData data) {
        this.data = data;
    }

    void clearContent() {
        for (int i = content.transform.childCount - 1; i >= 0; i--) {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }

    void load() {
        //fill colors
        for (int i = 0; i < rarityBoxes.Length; i++) {
            Color rColor = ColorResolveScript.getColorForRarity(i);
            rarityBoxes[i].transform.Find("Fill").GetComponent<Image>().color = rColor;
        }
        //frame
        rarityBoxes[rarityIndex].transform.Find("Frame").GetComponent<Image>().color = selectedColor;
        
        //toggles
        toggle.isOn = isSettingEnabled(CACHE_KEY);
        // Both toggles show the stored settings; because isSettingEnabled defaults to 1, a key
        // that was never stored reads as on.
        toggleAuto.isOn = isSettingEnabled(AUTO_KEY);
    }

    public void cacheToggled(bool value) {
        setSettingsEnabled(CACHE_KEY, value);
    }
    public void autoLoadToggled(bool value) {
        setSettingsEnabled(AUTO_KEY, value);
    }
    public void setSettingsEnabled(String key, bool value) {
        // Stored as 1 or 0, and isSettingEnabled treats only 1 as on, with a missing key read as
        // 1.
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
    public bool isSettingEnabled(string key) {
        return (PlayerPrefs.GetInt(key, 1) == 1);
    }

    public void rarityClicked(int i) {
        //frame
        resetBoxes(rarityBoxes);
        // All frames are reset to the base color before the new box is framed, so only one box
        // looks selected.
        rarityIndex = i;
        rarityBoxes[rarityIndex].transform.Find("Frame").GetComponent<Image>().color = selectedColor;

        // The title joins the rarity name and the category, for example "Epic Outfits" when the
        // index names Epic.
        title.SetText(ColorResolveScript.getRarityForRarityInt(rarityIndex) + " " + titleStr);

        createContent();
    }

    void resetBoxes(GameObject[] boxes) {
        for (int i = 0; i < boxes.Length; i++) {
            boxes[i].transform.Find("Frame").GetComponent<Image>().color = baseColor;
        }
    }

    public void openFNBRLink() {
        // Opens the address in the system browser.
        Application.OpenURL("https://fnbr.co/");
    }
}
