/*
 * Manages supporter tiers sold through the native billing plugin: it requests the product list,
 * builds one prefab row per offered product, and applies purchases that are new, already owned or
 * restored. The permanent tier is cached in the static slvl and saved under the SLEVEL preference.
 * The temporary tier is a separate saved expiry date, so both can be active at once. Start must
 * load the tier before asking for products, because filterOutProduct reads slvl to hide tiers
 * already owned. Each applied purchase asks for the product list again, so the rows are rebuilt
 * for the new tier.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using VoxelBusters.NativePlugins;
using UnityEngine.UI;
using System;

public class IAPControllerScript : MonoBehaviour {
    /// <summary>
    /// Kept below every permanent level so that the "level &gt; slvl" checks never treat a
    /// temporary purchase as a tier raise; the permanent levels 1 to 5 are compared by order, so
    /// their ranking must stay ascending.
    /// </summary>
    public const int SUPPORTER_TEMP = -10;
    public const int SUPPORTER_UNCOMMON = 1;
    public const int SUPPORTER_RARE = 2;
    public const int SUPPORTER_EPIC = 3;
    public const int SUPPORTER_LEGENDARY = 4;
    public const int SUPPORTER_MYTHIC = 5;

    public const string SUPPORTER_TEMP_ID = "com.app.companion.fortnite.iap.tempsup1";
    public const string SUPPORTER_RARE_ID = "com.app.companion.fortnite.iap.sup1";
    public const string SUPPORTER_EPIC_ID = "com.app.companion.fortnite.iap.sup2";
    public const string SUPPORTER_LEGENDARY_ID = "com.app.companion.fortnite.iap.sup3";
    public const string SUPPORTER_MYTHIC_ID = "com.app.companion.fortnite.iap.sup4";
    /// <summary>
    /// Upgrade products map to the same level as the matching full product in getLevelForProductID,
    /// so buying either one ends in the same stored tier.
    /// </summary>
    public const string SUPPORTER_UPG_EPIC_ID = "com.app.companion.fortnite.iap.upgsup2";
    public const string SUPPORTER_UPG_LEGENDARY_ID = "com.app.companion.fortnite.iap.upgsup3";
    public const string SUPPORTER_UPG_MYTHIC_ID = "com.app.companion.fortnite.iap.upgsup4";


    public TextMeshProUGUI supportDescText;
    public Image[] supportBackgrounds;
    public TextMeshProUGUI iapLogText;
    public GameObject IAPProductPrefab;
    public GameObject IAPContent;
    public AdControllerScript adScript;

    public GameObject retryButton;

    private static string TEMP_SUP_KEY = "TEMP_SUPP_DATE";
    /// <summary>
    /// Cached permanent tier shared by every instance; -1 means it has not been read from
    /// preferences yet, and getSupporterLevel replaces it on first use.
    /// </summary>
    private static int slvl = -1;

    static Dictionary<string, int> gl;
    static Dictionary<string, int> gm;

    static Dictionary<string, int> gn;

    // Start is called before the first frame update
    void Start() {
        // The tier has to be loaded before RequestBillingProducts, because the product callback
        // filters rows by slvl and would otherwise compare against the -1 placeholder.
        retryButton.SetActive(false);
        loadSupporterInfo();
        RequestBillingProducts(false);
    }

    /// <summary>
    /// Returns true only while a saved expiry lies in the future; the default of an empty string,
    /// or any value shorter than two characters, counts as never having been a temporary supporter.
    /// </summary>
    public static bool isTempSupporter() {
        String p = PlayerPrefs.GetString(TEMP_SUP_KEY, string.Empty);
        if (p.Length < 2) {
            return false;
        }
        string s = PlayerPrefs.GetString(TEMP_SUP_KEY, DateTime.Now.ToString());
        DateTime date = DateTime.Parse(s);
        bool temp = DateTime.Now.CompareTo(date) < 0;
        if (temp) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Extends from the current expiry while it is still ahead, and otherwise from now: with 10
    /// days left, adding 30 gives an expiry 40 days out, while an expired date gives now plus 30
    /// days.
    /// </summary>
    private void addDaysToTempSupport(int days) {
        string p = PlayerPrefs.GetString(TEMP_SUP_KEY, DateTime.Now.ToString());
        if (p.Length < 2) {
            p = DateTime.Now.ToString();
        }
        DateTime date = DateTime.Parse(p);
        bool temp = DateTime.Now.CompareTo(date) < 0;
        DateTime next = temp ? date.AddDays(days) : DateTime.Now.AddDays(days);
        PlayerPrefs.SetString(TEMP_SUP_KEY, next.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Refreshes the tier text and tints every background with the tier colour; a basic-level user
    /// with active temporary time gets a dedicated message instead of the basic description plus a
    /// suffix.
    /// </summary>
    private void loadSupporterInfo() {
        getSupporterLevel();
        print("SupporterLevel:" + slvl);
        bool isTemp = isTempSupporter();
        if (isTemp) {
            string s = PlayerPrefs.GetString(TEMP_SUP_KEY, DateTime.Now.ToString());
            DateTime date = DateTime.Parse(s);
            if (slvl == SUPPORTER_UNCOMMON) {
                supportDescText.SetText("You are a temporary Supporter with all features unlocked and Ad-free until: " + date.ToString("d"));
            } else {
                supportDescText.SetText(getSupporterDescription(slvl) + " You are also a temporary Supporter until: " + date.ToString("d"));
            }
        } else {
            supportDescText.SetText(getSupporterDescription(slvl));
        }


        foreach (Image i in supportBackgrounds) {
            i.color = ColorResolveScript.getColorForRarity(slvl);
        }
    }

    /// <summary>
    /// Reads the saved tier only once; a missing SLEVEL key yields the basic level, and later calls
    /// return the cached value, including any raise made by applyPurchase.
    /// </summary>
    public static int getSupporterLevel() {
        if (slvl == -1) {
            slvl = PlayerPrefs.GetInt("SLEVEL", SUPPORTER_UNCOMMON);
        }
        return slvl;
    }

    /// <summary>
    /// Levels outside 1 to 5, including the temporary marker, produce an empty description.
    /// </summary>
    public static string getSupporterDescription(int slevel) {
        switch (slevel) {
            case SUPPORTER_UNCOMMON:
                return "Your supporter level is that of a basic user, your App is not Ad-Free.";
            case SUPPORTER_RARE:
                return "Your supporter level is Rare, your App is Ad-Free, up to Blue feature unlocked. Thanks for your support!";
            case SUPPORTER_EPIC:
                return "Your supporter level is Epic, your App is Ad-Free, up to Purple feature unlocked. Thanks for your support!";
            case SUPPORTER_LEGENDARY:
                return "Your supporter level is Legendary, your App is Ad-Free, all features unlocked. We appreciate the support you have given us, many thanks!";
            case SUPPORTER_MYTHIC:
                return "Your supporter level is Mythic, your App is Ad-Free. If you want your name in the credits, contact us! We appreciate the support you have given us, many thanks!";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Upgrade and full products of the same tier share one text, and unknown identifiers fall back
    /// to the store's own description.
    /// </summary>
    public static string getDescription(BillingProduct bp) {
        switch (bp.ProductIdentifier) {
            case SUPPORTER_TEMP_ID:
                return "Try out all the features and make the App Ad-Free for 30 days.";
            case SUPPORTER_RARE_ID:
                return "Makes the App permanently Ad-Free and unlocks Blue features. It will provide us with 2 Cans of Cola, the fuel of coding.";
            case SUPPORTER_UPG_EPIC_ID:
            case SUPPORTER_EPIC_ID:
                return "Ad-Free and unlocks up to Purple features. We'll get Cola and Candy, you're awesome! Thanks!";
            case SUPPORTER_UPG_LEGENDARY_ID:
            case SUPPORTER_LEGENDARY_ID:
                return "Be a Legend, to us! Ad-Free and up to Orange features (All). We will order a pizza in your honor! Thanks :)";
            case SUPPORTER_UPG_MYTHIC_ID:
            case SUPPORTER_MYTHIC_ID:
                return "Do they exist, or are they only part of fairy tales? Become a Mythic Supporter, be part of the App's history, have your name permanently added to the credits of the App.";
            default:
                return bp.Description;
        }
    }

    /// <summary>
    /// Identifiers not listed here return the caller's fallback, which is the store name or, for
    /// transactions, the identifier itself.
    /// </summary>
    public static string getIAPName(string productIdentifier, string fallback) {
        switch (productIdentifier) {
            case SUPPORTER_TEMP_ID:
                return "30 Day Supporter";
            case SUPPORTER_RARE_ID:
                return "Supporter Level: Rare";
            case SUPPORTER_EPIC_ID:
                return "Supporter Level: Epic";
            case SUPPORTER_LEGENDARY_ID:
                return "Supporter Level: Legendary";
            case SUPPORTER_MYTHIC_ID:
                return "Supporter Level: Mythic";
            case SUPPORTER_UPG_EPIC_ID:
                return "Upgrade Level: Rare to Epic";
            case SUPPORTER_UPG_LEGENDARY_ID:
                return "Upgrade Level: Epic to Legendary";
            case SUPPORTER_UPG_MYTHIC_ID:
                return "Upgrade Level: Legendary to Mythic";
            default:
                return fallback;
        }
    }

    public static string getIAPName(BillingProduct bp) {
        return getIAPName(bp.ProductIdentifier, bp.Name);
    }

    /// <summary>
    /// Any unknown identifier counts as the basic level, which can never exceed a stored tier, so
    /// applying it only refreshes the product list.
    /// </summary>
    public static int getLevelForProductID(string id) {
        switch (id) {
            case SUPPORTER_TEMP_ID:
                return SUPPORTER_TEMP;
            case SUPPORTER_RARE_ID:
                return SUPPORTER_RARE;
            case SUPPORTER_EPIC_ID:
                return SUPPORTER_EPIC;
            case SUPPORTER_LEGENDARY_ID:
                return SUPPORTER_LEGENDARY;
            case SUPPORTER_MYTHIC_ID:
                return SUPPORTER_MYTHIC;

            case SUPPORTER_UPG_EPIC_ID:
                return SUPPORTER_EPIC;
            case SUPPORTER_UPG_LEGENDARY_ID:
                return SUPPORTER_LEGENDARY;
            case SUPPORTER_UPG_MYTHIC_ID:
                return SUPPORTER_MYTHIC;
            default:
                return SUPPORTER_UNCOMMON;
        }
    }

    /// <summary>
    /// Restores the completed transactions.
    /// </summary>
    public void RestoreCompletedTransactions() {
        // The result arrives later through OnDidFinishRestoringPurchases, which only runs while
        // this component is enabled.
        iapLogText.SetText("Checking Restore Status...");
        NPBinding.Billing.RestorePurchases();
    }

    /// <summary>
    /// Requests the billing products.
    /// </summary>
    public void RequestBillingProducts(bool refresh) {
        // Refresh calls, made after a purchase, skip this message so the purchase status text
        // stays visible.
        if (!refresh) {
            iapLogText.SetText("Retrieving Products...");
        }
        // The products asked for are the ones listed in the plugin's billing settings; the answer
        // comes back through OnDidFinishProductsRequest.
        NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
    }

    /// <summary>
    /// The billing events are static, so each subscription here is matched by an unsubscription in
    /// OnDisable; otherwise a disabled or destroyed controller would keep receiving callbacks.
    /// </summary>
    private void OnEnable() {
        //Register for events        
        Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishProductsRequest;
        Billing.DidFinishProductPurchaseEvent += OnDidFinishTransaction;
        Billing.DidFinishRestoringPurchasesEvent += OnDidFinishRestoringPurchases;
    }

    private void OnDisable() {
        //Unregister from events        
        Billing.DidFinishRequestForBillingProductsEvent -= OnDidFinishProductsRequest;
        Billing.DidFinishProductPurchaseEvent -= OnDidFinishTransaction;
        Billing.DidFinishRestoringPurchasesEvent -= OnDidFinishRestoringPurchases;
    }

    /// <summary>
    /// Old rows are cleared first because this runs again after every purchase. On error, or when
    /// the list is empty, the retry button is shown. The count message reports every product
    /// received, before filtering. The scroll container is then resized per visible row: with 3
    /// rows the height is 130 + 335 × 3 = 1135, and with an error it drops to 130.
    /// </summary>
    void OnDidFinishProductsRequest(BillingProduct[] _regProductsList, string _error) {
        iapLogText.SetText("Products Retrieved");
        clearContent();
        int num = 0;
        if (_error != null) {
            iapLogText.SetText("Error:" + _error);
            retryButton.SetActive(true);
        } else {
            iapLogText.SetText("Found " + _regProductsList.Length + " Products");
            retryButton.SetActive(_regProductsList.Length < 1);
            BillingProduct[] newList = sortProducts(_regProductsList);
            foreach (BillingProduct bp in newList) {
                if (filterOutProduct(bp)) { continue; }
                GameObject newProduct = Instantiate(IAPProductPrefab);
                newProduct.GetComponent<IAPProductScript>().init(bp, this);
                newProduct.transform.SetParent(IAPContent.transform, false);
                num++;
            }
        }
        int height = 335;
        IAPContent.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1010, 130 + (height * num));
        // Forces an immediate layout pass on the grandparent, so the new size and rows are laid
        // out without waiting for the next frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(IAPContent.transform.parent.parent.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Builds the list in three passes that each keep the store's order: the temporary product
    /// first, then the three upgrades, then everything else. For an input of Rare, UpgradeEpic,
    /// Temp, the result is Temp, UpgradeEpic, Rare, and each product appears exactly once.
    /// </summary>
    private BillingProduct[] sortProducts(BillingProduct[] _regProductsList) {
        List<BillingProduct> newList = new List<BillingProduct>();
        foreach (BillingProduct bp in _regProductsList) {
            if (bp.ProductIdentifier.Equals(SUPPORTER_TEMP_ID)) {
                newList.Add(bp);
            }
        }
        foreach (BillingProduct bp in _regProductsList) {
            if (bp.ProductIdentifier.Equals(SUPPORTER_UPG_EPIC_ID) || bp.ProductIdentifier.Equals(SUPPORTER_UPG_LEGENDARY_ID) || bp.ProductIdentifier.Equals(SUPPORTER_UPG_MYTHIC_ID)) {
                newList.Add(bp);
            }
        }
        foreach (BillingProduct bp in _regProductsList) {
            if (!(bp.ProductIdentifier.Equals(SUPPORTER_UPG_EPIC_ID) || bp.ProductIdentifier.Equals(SUPPORTER_UPG_LEGENDARY_ID) || bp.ProductIdentifier.Equals(SUPPORTER_UPG_MYTHIC_ID) || bp.ProductIdentifier.Equals(SUPPORTER_TEMP_ID))) {
                newList.Add(bp);
            }
        }

        return newList.ToArray();
    }

    /// <summary>
    /// Returns true to hide a row. An upgrade shows only at the tier directly below its target, so
    /// UpgradeEpic appears only for Rare. The Rare and Epic full products are hidden from Rare
    /// upward, and Legendary from Epic upward. Mythic, the temporary product and unknown products
    /// are never hidden.
    /// </summary>
    private bool filterOutProduct(BillingProduct bp) {
        switch (bp.ProductIdentifier) {
            case SUPPORTER_UPG_EPIC_ID:
                return slvl != SUPPORTER_RARE;
            case SUPPORTER_UPG_LEGENDARY_ID:
                return slvl != SUPPORTER_EPIC;
            case SUPPORTER_UPG_MYTHIC_ID:
                return slvl != SUPPORTER_LEGENDARY;

            case SUPPORTER_RARE_ID:
                return slvl >= SUPPORTER_RARE;
            case SUPPORTER_EPIC_ID:
                return slvl >= SUPPORTER_RARE;
            case SUPPORTER_LEGENDARY_ID:
                return slvl >= SUPPORTER_EPIC;

        }
        return false;
    }

    private void clearContent() {
        // Runs backwards and destroys immediately, so the child count shrinks in step with the
        // index and no old row is left in place during the immediate layout rebuild in the same
        // frame.
        for (int i = IAPContent.transform.childCount - 1; i >= 0; i--) {
            DestroyImmediate(IAPContent.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// If the plugin reports the product as already owned, it is applied locally as a restore and
    /// no new store purchase is started; otherwise the result comes through OnDidFinishTransaction.
    /// </summary>
    public void BuyItem(BillingProduct _product) {
        if (NPBinding.Billing.IsProductPurchased(_product)) {
            iapLogText.SetText("Product Already Purchased, Restoring.");
            applyPurchase(_product.ProductIdentifier, true, _product.Name);
        } else {
            iapLogText.SetText("Attempting Purchase...");
            NPBinding.Billing.BuyProduct(_product);
        }
    }

    /// <summary>
    /// The temporary product adds 30 days and never passes the later level check, because its level
    /// is -10. A permanent tier is stored only when it is higher than the current one, so buying
    /// the same or a lower tier leaves SLEVEL unchanged. In every case the product list is asked
    /// for again so filtering reflects the new state.
    /// </summary>
    private void applyPurchase(string productIdentifier, bool restored, string fallback) {
        int level = getLevelForProductID(productIdentifier);

        if (restored) {
            iapLogText.SetText("Restoring: " + getIAPName(productIdentifier, fallback));
        }


        if (level == SUPPORTER_TEMP) {
            addDaysToTempSupport(30);
            adScript.TempProDone(restored);
            loadSupporterInfo();
            iapLogText.SetText("Supporter Time Added!");
        }
        if (level > slvl) {
            slvl = level;
            PlayerPrefs.SetInt("SLEVEL", level);
            PlayerPrefs.Save();
            loadSupporterInfo();
            if (!restored) {
                iapLogText.SetText("New Supporter Level Activated!");
            }
            adScript.ProIAPDone(restored);


            if (level == SUPPORTER_MYTHIC) {
                FindObjectOfType<ImportantDialogScript>().showDialog("Mythic Supporter", "Thanks for your support!\nPlease use the Feedback feature to Contact us if you want to be part of the credits page so we can confirm your order with Apple/Google.");
            }
        }

        RequestBillingProducts(true);
        // FindObjectOfType returns null when no such panel exists, so the resulting exception is
        // caught and logged rather than stopping the purchase handling.
        try {
            FindObjectOfType<NotificationPanelScript>().refreshStatus();
        } catch (Exception e) {
            Debug.Log(e);
        }
    }

    void OnDidFinishTransaction(BillingTransaction _transaction) {
        // Only transactions that are both verified and in the purchased state are applied; null,
        // failed or pending ones just show guidance to use Restore later.
        if (_transaction != null && _transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS && _transaction.TransactionState == eBillingTransactionState.PURCHASED) {
            applyPurchase(_transaction.ProductIdentifier, false, _transaction.ProductIdentifier);
        } else {
            iapLogText.SetText("Purchase/Verification unsuccessful. If it completed on the App Store, try waiting a minute and then use the Restore function.");
        }
    }

    /// <summary>
    /// A non-empty error stops the handling before anything is applied. Otherwise, among the
    /// verified transactions that are restored or purchased, the one with the highest level is the
    /// only one applied. For example, Rare (2) and UpgradeEpic (3) apply UpgradeEpic, and on a tie
    /// the first one found is kept.
    /// </summary>
    void OnDidFinishRestoringPurchases(BillingTransaction[] _transactions, string _error) {
        Debug.Log(string.Format("Received restore purchases response. Error = {0}.", _error));
        if (_error != null && _error.Length != 0) {
            iapLogText.SetText("Error: " + _error);
            return;
        }

        if (Application.platform == RuntimePlatform.Android) {
            FindObjectOfType<ImportantDialogScript>().showDialog("Upgrade IAP", "Due to an earlier issue with the Upgrade level IAPs, there may be an issue with restoring them if the purchase was made before 15th of May. This applies ONLY to Upgrades, NOT the Regular Supporter levels. If you have this problem please use the Feedback feature to e-mail us and we will confirm your order and make sure you get the correct support level. Every order is still saved with Google so nothing is lost. Sorry for the inconvenience.");
        }

        if (_transactions != null) {
            Debug.Log(string.Format("Count of transaction information received = {0}.", _transactions.Length));

            // Starting at -1 means a transaction for the temporary product alone (level -10) is
            // never chosen and ends as "Nothing to restore", while an unknown identifier (level 1)
            // is chosen and only triggers a refresh.
            int level = -1;
            String pid = null;
            foreach (BillingTransaction transaction in _transactions) {
                String prid = transaction.ProductIdentifier;
                if (transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS && (transaction.TransactionState == eBillingTransactionState.RESTORED || transaction.TransactionState == eBillingTransactionState.PURCHASED)) {
                    int tlvl = getLevelForProductID(prid);
                    if (tlvl > level) {
                        level = tlvl;
                        pid = prid;
                    }
                }

            }
            if (pid == null) {
                iapLogText.SetText("Nothing to restore.");
            } else {
                applyPurchase(pid, true, pid);
            }
        } else {
            iapLogText.SetText("Nothing to restore.");
        }


    }
}
