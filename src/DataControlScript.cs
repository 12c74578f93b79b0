/*
 * Loads the app's JSON data files and hands each set to the list, map or UI script that shows it.
 * loadData parses a bundled copy from Resources, swaps in a copy under persistentDataPath when
 * that copy has a higher version, and records the chosen version in fileVersions for
 * getFileVersion. Start loads everything once, links hero perks, subclasses and weapons to game
 * events by their source names, initialises the scripts and finally starts the update check.
 * UpdateData later reloads a single file by name. The remaining methods open a feedback e-mail
 * whose subject carries a platform and version code.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using VoxelBusters.NativePlugins;

public class DataControlScript : MonoBehaviour
{
    public TitledTextListScript monsterListScript;
    public TitledTextListScript infoListScript;
    public TitledTextListScript tipsListScript;
    public TitledTextListScript resourcesListScript;
    public TitledTextListScript pvpListScript;
    public HeroListScript heroListScript;
    public TrapListScript trapListScript;
    public MyMythicLeadsListScript myMythicListScript;
    public WeaponListScript weaponListScript;
    public PvPWeaponListScript pvpWepListScript;
    public MyHeroesListScript myHeroesListScript;
    public MyTrapsListScript myTrapsListScript;
    public MyWeaponsListScript myWepListScript;
    public CBRewardsScript cbRewardsScript;
    public PvPItemListScript pvpItemListScript;
    public PvPBPChallengeScript bpChallengeScript;
    public MapChestScript mapChestScript;
    public DailyRewardsScript dailyRewardsScript;
    public CosmeticsListScript cosmeticScript;
    public TextMeshProUGUI creditsText;
    public UpdateHandler updateHandler;
    /// <summary>
    /// Maps each file name loaded through loadData or loadCosmeticsData to the version actually
    /// used. A later reload overwrites the entry.
    /// </summary>
    private Dictionary<string, int> fileVersions = new Dictionary<string, int>();
    /// <summary>
    /// Kept after Start so the getters and initWeaponsToEventHolder can reach the loaded data.
    /// </summary>
    private List<HeroClass> heroes;
    private List<TrapInformation> traps;
    private List<MythicLeadGroup> mythicLeads;
    private List<DefenderGroup> defenders;
    private RangedWeaponHolder rangedWeapon;
    private MeleeWeaponHolder meleeWeapons;

    void Start()
    {
        updateMonsters();
        loadMultiLangs();
        // Heroes must be loaded before the perk and subclass loop below.
        heroes = loadData<HeroClass>("heroes").data;

        List<GameEventHolder> events = loadData<GameEventHolder>("eventnames").data;
        EventNames.init(events);
        // Indexes event holders by source. Dictionary.Add throws if two events share a source,
        // which ends Start at this point.
        Dictionary<string, GameEventHolder> eventSourceDic = new Dictionary<string, GameEventHolder>();
        foreach (GameEventHolder e in events)
        {
            eventSourceDic.Add(e.source, e);
        }

        // The first perk seen for each name wins, and later perks with the same name are skipped.
        // A hero's own perks are added before its subclasses are walked. So a subclass perk
        // defined only under a later hero is not yet in the index, and it is printed as missing
        // rather than resolved.
        Dictionary<string, HeroPerk> perkNameDic = new Dictionary<string, HeroPerk>();
        foreach (HeroClass c in heroes)
        {
            foreach (HeroPerk p in c.perks)
            {
                if (!perkNameDic.ContainsKey(p.perkName))
                {
                    perkNameDic.Add(p.perkName, p);
                }
            }
            foreach (HeroSubClass sub in c.subClasses)
            {
                // Subclasses with a null, empty or unknown specialSource stay unattached. Matches
                // are appended to that event's heroes list.
                if(sub.specialSource != null && sub.specialSource.Length>0 && eventSourceDic.ContainsKey(sub.specialSource))
                {
                    eventSourceDic[sub.specialSource].heroes.Add(sub);
                }
                foreach (HeroPerkInfo p in sub.subPerks)
                {
                    if (!perkNameDic.ContainsKey(p.name))
                    {
                        print("!!!!!!!!!!!\n!!!!!!!!!Unable to Find Key for Perk: " + p.name);
                    }else
                    {
                        HeroPerk perk = perkNameDic[p.name];
                        // Stores the matched HeroPerk in the subclass entry so the entry can reach
                        // the full perk by name.
                        p.resolved = perk;
                    }
                }
            }
        }

        // These five files come only from Resources through getJsonArray, because their JSON is a
        // bare array. No persisted copy can override them, and getFileVersion returns -1 for them.
        TextAsset resources = Resources.Load<TextAsset>("Data/resources");
        List<Resource> resourceList = new List<Resource>(getJsonArray<Resource>(resources.ToString()));

        TextAsset ml = Resources.Load<TextAsset>("Data/mythicleads");
        mythicLeads = new List<MythicLeadGroup>(getJsonArray<MythicLeadGroup>(ml.ToString()));
        TextAsset defendersAsset = Resources.Load<TextAsset>("Data/defenders");
        defenders = new List<DefenderGroup>(getJsonArray<DefenderGroup>(defendersAsset.ToString()));

        // Uses singleData because each weapon file holds one holder object rather than a list.
        rangedWeapon = loadData<RangedWeaponHolder>("ranged_weapons").singleData;
        meleeWeapons = loadData<MeleeWeaponHolder>("melee_weapons").singleData;

        TextAsset cbrewards = Resources.Load<TextAsset>("Data/cbrewards");
        List<CBReward> cbrewardList = new List<CBReward>(getJsonArray<CBReward>(cbrewards.ToString()));

        TextAsset dailyrewards = Resources.Load<TextAsset>("Data/dailyrewards");
        List<DailyReward> drewardList = new List<DailyReward>(getJsonArray<DailyReward>(dailyrewards.ToString()));

        // Each update method reloads one file and pushes it to its script. UpdateData reuses the
        // same methods for live refreshes.
        updatePvPWeapons();
        updateBPData();
        updateMapChests();
        updateMapVendingMachines();
        updateMapAmmo();
        updateMapCarts();
        updateCreditsText();
        updatePvPItems();
        updateMapGuides();
        updateTraps();
        updateCosmetics();

        // Needs rangedWeapon and meleeWeapons from above, and the event index built earlier in
        // Start.
        initWeaponsToEventHolder(eventSourceDic);

        myMythicListScript.initList(mythicLeads, defenders);
        weaponListScript.initList(rangedWeapon, meleeWeapons);
        myWepListScript.initList(rangedWeapon, meleeWeapons);
        // Migration receives the heroes before any hero list script is given them.
        GetComponent<MigrationScript>().migrate(heroes);

        heroListScript.setData(heroes);
        myHeroesListScript.init(heroes);
        resourcesListScript.setData(resourceList);
        // traps is assigned only inside updateTraps, so this line relies on the call above.
        myTrapsListScript.initList(traps);
        cbRewardsScript.initList(cbrewardList);
        dailyRewardsScript.setData(drewardList);
        // Runs last, after every loaded file's version is recorded, and passes this component to
        // the update handler.
        updateHandler.CheckForUpdates(this);
    }

    private void updateTraps()
    {
        traps = loadData<TrapInformation>("traps").data;
        trapListScript.initList(traps);
        myTrapsListScript.initList(traps);
    }

    private void updatePvPItems()
    {
        DataHolder<PvPItem> pvpItemData = loadData<PvPItem>("pvpitems");
        pvpItemListScript.initList(pvpItemData.data);
    }
    
    private void updateCosmetics()
    {
        CosmeticsData cd = loadCosmeticsData();
        cosmeticScript.setData(cd);
    }
    private void updateBPData()
    {
        DataHolder<BPData> bpData = loadData<BPData>("bpdata");
        bpChallengeScript.init(bpData.singleData);
    }

    private void updateCreditsText()
    {
        // mcredits is a string list, and each name is numbered from 1. The text box is 1050 wide
        // and 100 plus 50 per name high, so 4 names give a height of 300. The parent is resized
        // after the text is set.
        DataHolder<string> creditsData = loadData<string>("mcredits");
        string str = "<font=\"Burbank Big Regular Black SDF\">Mythic Supporters (Many Thanks)</font>";
        for (int i = 0; i < creditsData.data.Count; i++) { 
            str += "\n"+(i+1)+" - "+ creditsData.data[i];
        }
        creditsText.GetComponent<RectTransform>().sizeDelta = new Vector2(1050, 100 + 50 * creditsData.data.Count);
        creditsText.SetText(str);
        SizeHelper.AdjustHeight(creditsText.transform.parent.gameObject);
    }

    private void updatePvPWeapons()
    {
        DataHolder<PvPWeaponType> pvpWeapons = loadData<PvPWeaponType>("pvpweps");
        pvpWepListScript.initList(pvpWeapons.data);
    }

    /// <summary>
    /// Applies a newly available copy of the file named by type. Heroes, both weapon files and
    /// event names only feed the links built once in Start, so here they are just logged and take
    /// effect on the next launch. Any unlisted name does nothing.
    /// </summary>
    public void UpdateData(string type)
    {
        switch (type)
        {
            case "bpdata": updateBPData(); break;
            case "chests": updateMapChests(); break;
            case "vendingmachines": updateMapVendingMachines(); break;
            case "pvpweps": updatePvPWeapons(); break;
            case "mcredits": updateCreditsText(); break;
            case "pvpitems": updatePvPItems(); break;
            case "carts": updateMapCarts(); break;
            case "ammocrates":updateMapAmmo(); break;
            case "mapguides": updateMapGuides(); break;
            case "traps": updateTraps(); break;
            case "monsters": updateMonsters(); break;
            case "cosmetics": updateCosmetics(); break;
            case "heroes":
            case "ranged_weapons":
            case "melee_weapons":
            case "eventnames": passiveUpdate(type); break;
        }
    }

    private void updateMonsters()
    {
        List<TitledText> monsterList = loadData<TitledText>("monsters").data;
        monsterListScript.setData(monsterList);
    }

    private void passiveUpdate(string type)
    {
        updateHandler.addToLog(type +" was updated, taking effect after restart.");
    }

    private void updateMapGuides()
    {
        DataHolder<MapGuide> guides = loadData<MapGuide>("mapguides");
        // Looks up the MapGuidesScript in the scene on each call instead of holding a field.
        FindObjectOfType<MapGuidesScript>().SetData(guides.data);
    }

    private void updateMapAmmo()
    {
        // Ammo crates, carts, vending machines and chests are each a MapCoord list. All four go to
        // mapChestScript through separate setters.
        DataHolder<MapCoord> ammo = loadData<MapCoord>("ammocrates");
        mapChestScript.setAmmoData(ammo.data);
    }

    private void updateMapCarts() {
        DataHolder<MapCoord> carts = loadData<MapCoord>("carts");
        mapChestScript.setCartData(carts.data);
    }

    private void updateMapVendingMachines()
    {
        DataHolder<MapCoord> machines = loadData<MapCoord>("vendingmachines");
        mapChestScript.setVendingData(machines.data);
    }

    private void updateMapChests()
    {
        DataHolder<MapCoord> mapCoords = loadData<MapCoord>("chests");
        mapChestScript.setChestData(mapCoords.data);
    }

    /// <summary>
    /// Returns -1 for any file that has not been loaded through loadData or loadCosmeticsData.
    /// </summary>
    public int getFileVersion(string fileName)
    {
        if (fileVersions.ContainsKey(fileName))
        {
            return fileVersions[fileName];
        }
        return -1;
    }

    /// <summary>
    /// Makes the same bundled-versus-persisted choice as loadData, but for the cosmetics file,
    /// whose JSON is a CosmeticsData object rather than a DataHolder.
    /// </summary>
    private CosmeticsData loadCosmeticsData()
    {
        string fileName = "cosmetics";
        TextAsset bundledFileString = Resources.Load<TextAsset>("Data/" + fileName);
        CosmeticsData bundledModel = JsonUtility.FromJson<CosmeticsData>(bundledFileString.ToString());
        Debug.Log("Loaded: " + fileName + " from Resources");
        try
        {
            string filePath = Path.Combine(Application.persistentDataPath, "data/" + fileName);
            if (File.Exists(filePath))
            {
                string persistedFile = File.ReadAllText(filePath);
                CosmeticsData persistedModel = JsonUtility.FromJson<CosmeticsData>(persistedFile);
                Debug.Log("Loaded: " + fileName + " from PersistedData, version: " + persistedModel.version);
                if (persistedModel.version > bundledModel.version)
                {
                    fileVersions[fileName] = persistedModel.version;
                    addToLog(fileName + " loaded, v: " + persistedModel.version + " :Persisted");
                    return persistedModel;
                }
            }
        }
        catch (Exception e)
        {
            addToLog(e.Message);
            Debug.Log(e);
        }
        addToLog(fileName + " loaded, v: " + bundledModel.version + " :Bundled");
        fileVersions[fileName] = bundledModel.version;
        return bundledModel;
    }

    /// <summary>
    /// The bundled copy is parsed first and is the fallback. A persisted copy wins only with a
    /// strictly higher version: with bundled 3, persisted 5 is returned, while persisted 3 returns
    /// bundled. Errors while reading or parsing the persisted copy are logged, and the bundled copy
    /// is then used.
    /// </summary>
    private DataHolder<T> loadData<T>(string fileName, bool log = true)
    {
        TextAsset bundledFileString = Resources.Load<TextAsset>("Data/" + fileName);
        DataHolder<T> bundledModel = JsonUtility.FromJson<DataHolder<T>>(bundledFileString.ToString());
        try
        {
            string filePath = Path.Combine(Application.persistentDataPath, "data/" + fileName);
            if (File.Exists(filePath))
            {
                string persistedFile = File.ReadAllText(filePath);
                DataHolder<T> persistedModel = JsonUtility.FromJson<DataHolder<T>>(persistedFile);
                Debug.Log("Loaded: " + fileName + " from PersistedData, version: "+persistedModel.version);
                if(persistedModel.version > bundledModel.version)
                {
                    fileVersions[fileName] = persistedModel.version;
                    addToLog(fileName + " loaded, v: " + persistedModel.version + " :Persisted");
                    return persistedModel;
                }
            }
        }
        catch (Exception e)
        {
            addToLog(e.Message);
            Debug.Log(e);
        }
        // log=false hides only the bundled message. The persisted message and the fileVersions
        // entry are still written.
        if (log)
        {
            addToLog(fileName + " loaded, v: " + bundledModel.version + " :Bundled");
        }
        fileVersions[fileName] = bundledModel.version;
        return bundledModel;
    }

    private void addToLog(String message)
    {
        updateHandler.addToLog(message);
    }

    /// <summary>
    /// Shortcut for callers that only need the list part of a DataHolder.
    /// </summary>
    private List<T> getListFromTextAsset<T>(String fileName, bool log = true)
    {
        return loadData<T>(fileName, log).data;
    }


    /// <summary>
    /// Builds per-language dictionaries keyed by language code. English loads with logging and the
    /// translations load silently. tips has no DE or ES entry and pvptips has no ES entry, so those
    /// scripts receive fewer keys.
    /// </summary>
    void loadMultiLangs()
    {
        List<TitledText> _infos = getListFromTextAsset<TitledText>("basic_info");
        List<TitledText> _infos_fr = getListFromTextAsset<TitledText>("basic_info-FR", false);
        List<TitledText> _infos_de = getListFromTextAsset<TitledText>("basic_info-DE", false);
        List<TitledText> _infos_es = getListFromTextAsset<TitledText>("basic_info-ES", false);
        List<TitledText> _infos_ptbr = getListFromTextAsset<TitledText>("basic_info-PT-BR", false);

        Dictionary<string, List<TitledText>> basicInfo = new Dictionary<string, List<TitledText>>();
        basicInfo["EN"] = _infos;
        basicInfo["FR"] = _infos_fr;
        basicInfo["DE"] = _infos_de;
        basicInfo["ES"] = _infos_es;
        basicInfo["PT-BR"] = _infos_ptbr;

        List<TitledText> _tips = getListFromTextAsset<TitledText>("tips");
        List<TitledText> _tips_fr = getListFromTextAsset<TitledText>("tips-FR", false);
        List<TitledText> _tips_ptbr = getListFromTextAsset<TitledText>("tips-PT-BR", false);

        Dictionary<string, List<TitledText>> tips = new Dictionary<string, List<TitledText>>();
        tips["EN"] = _tips;
        tips["FR"] = _tips_fr;
        tips["PT-BR"] = _tips_ptbr;


        infoListScript.setData(basicInfo);
        tipsListScript.setData(tips);

        Dictionary<string, List<TitledText>> pvpTips = new Dictionary<string, List<TitledText>>();
        List<TitledText> _tips_pvp = getListFromTextAsset<TitledText>("pvptips");
        List<TitledText> _tips_pvp_fr = getListFromTextAsset<TitledText>("pvptips-FR", false);
        List<TitledText> _tips_pvp_de = getListFromTextAsset<TitledText>("pvptips-DE", false);

        List<TitledText> _tips_pvp_ptbr = getListFromTextAsset<TitledText>("pvptips-PT-BR", false);

        pvpTips["EN"] = _tips_pvp;
        pvpTips["FR"] = _tips_pvp_fr;
        pvpTips["DE"] = _tips_pvp_de;
        pvpTips["PT-BR"] = _tips_pvp_ptbr;
        pvpListScript.setData(pvpTips);
    }


    public void FeedbackClicked()
    {
        string title = "Send Feedback E-Mail";
        string message = "Are you sure you wish to send an e-mail with Feedback?";
        string[] buttonTitles = new string[] { "Yes", "No" };
        // Asks for confirmation in a native two-button alert. The callback receives the pressed
        // button's title.
        NPBinding.UI.ShowAlertDialogWithMultipleButtons(title, message, buttonTitles, MultipleButtonsAlertClosed);
    }

    private void MultipleButtonsAlertClosed(string _buttonPressed)
    {
        // Compares against the title text from buttonTitles, so renaming the Yes button means
        // changing this string too.
        if (_buttonPressed.Equals("Yes"))
        {
            SendEmail();
        }
    }

    public void SendEmail()
    {
        string email = "feedback@companion-dev.example";
        string subjectCode = generateSubjectCode();
        // The subject is escaped before it goes into the mailto link, which the OS opens.
        string subject = MyEscapeURL("Feedback - Fortnite Companion (" + subjectCode + ")");
        Application.OpenURL("mailto:" + email + "?subject=" + subject);
    }

    /// <summary>
    /// Produces platform-version-supporterLevel with an optional t suffix. For example, Android
    /// with version 2.1, level 3 and a temporary supporter gives A-2.1-3t. Any non-Android platform
    /// gets I.
    /// </summary>
    private String generateSubjectCode()
    {
        bool isAndroid = RuntimePlatform.Android == Application.platform;
        string platformCode = isAndroid ? "A" : "I";
        String versionCode = Application.version;
        int supporterLevel = IAPControllerScript.getSupporterLevel();
        String tempSupporter = IAPControllerScript.isTempSupporter() ? "t" : String.Empty;
        return platformCode + "-" + versionCode + "-" + supporterLevel + tempSupporter;
    }

    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// JsonUtility cannot parse a top-level array, so the text is wrapped as the array field of an
    /// object. For example, [1,2] becomes { "array": [1,2]}, and Wrapper's array is returned.
    /// </summary>
    public static T[] getJsonArray<T>(string json)
    {
        string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }

    [System.Serializable]
    private class Wrapper<T>
    {
        /// <summary>
        /// The field name must stay array to match the key written by getJsonArray.
        /// </summary>
        public T[] array;
    }


    /// <summary>
    /// These getters return the instances loaded in Start, or the latest reload for traps. Before
    /// Start runs they return null.
    /// </summary>
    public List<HeroClass> getHeroes()
    {
        return heroes;
    }

    public List<TrapInformation> getTraps()
    {
        return traps;
    }

    public List<MythicLeadGroup> getMythicLeads()
    {
        return mythicLeads;
    }

    public List<DefenderGroup> getDefenders()
    {
        return defenders;
    }

    public RangedWeaponHolder getRangedWeapons()
    {
        return rangedWeapon;
    }

    public MeleeWeaponHolder getMeleeWeapons()
    {
        return meleeWeapons;
    }

    /// <summary>
    /// Appends each weapon to the event holder whose source matches the weapon's source, across
    /// five ranged and six melee categories. Weapons with a null, empty or unknown source are
    /// skipped. Start must have loaded both weapon holders first.
    /// </summary>
    private void initWeaponsToEventHolder(Dictionary<string, GameEventHolder> eventSourceDic)
    {
        foreach (RangedWeaponType wt in rangedWeapon.assaultRifles)
        {
            foreach (RangedWeapon w in wt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }
        foreach (RangedWeaponType wt in rangedWeapon.pistols)
        {
            foreach (RangedWeapon w in wt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }
        foreach (RangedWeaponType wt in rangedWeapon.shotguns)
        {
            foreach (RangedWeapon w in wt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }
        foreach (RangedWeaponType wt in rangedWeapon.snipers)
        {
            foreach (RangedWeapon w in wt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }
        foreach (RangedWeaponType wt in rangedWeapon.explosives)
        {
            foreach (RangedWeapon w in wt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }

        // Melee weapons go into the same weapons list of the event holder as the ranged ones.
        foreach (MeleeWeaponType mt in meleeWeapons.swords)
        {
            foreach (MeleeWeapon w in mt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }
        foreach (MeleeWeaponType mt in meleeWeapons.axes)
        {
            foreach (MeleeWeapon w in mt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }
        foreach (MeleeWeaponType mt in meleeWeapons.clubs)
        {
            foreach (MeleeWeapon w in mt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }
        foreach (MeleeWeaponType mt in meleeWeapons.hardware)
        {
            foreach (MeleeWeapon w in mt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }
        foreach (MeleeWeaponType mt in meleeWeapons.scythes)
        {
            foreach (MeleeWeapon w in mt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }
        foreach (MeleeWeaponType mt in meleeWeapons.spears)
        {
            foreach (MeleeWeapon w in mt.weapons)
            {
                if (w.source != null && w.source.Length > 0 && eventSourceDic.ContainsKey(w.source))
                {
                    eventSourceDic[w.source].weapons.Add(w);
                }
            }
        }
    }
}
