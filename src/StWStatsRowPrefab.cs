/*
 * Shows one labeled value row of a stats list and picks its icon from the label text. loadInfo
 * appends a colon for display but matches the icon against the raw title. Callers should therefore
 * pass one of the static label strings, or a label that begins with one of the prefix labels. When
 * IconRemovalScript.hideIcons is set, every row gets the same removed-icon sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StWStatsRowPrefab : MonoBehaviour {
    public static string POWER_LEVEL = "Power Level (est)";
    public static string COMMANDER_LEVEL = "Commander Level";
    public static string CB_LEVEL = "Collection Book Level";
    public static string ZONES = "Zones Completed";

    public static string RES_STORED = "Stored Research";
    public static string RES_UNCOLLECTED = "Uncollected Research";



    /// <summary>
    /// The mission labels from here on are matched as prefixes, so a title of "Storm" followed by
    /// more text still gets the storm icon.
    /// </summary>
    public static string STORM = "Storm";
    public static string ALERT = "Alert";
    public static string GROUP = "Group Mission";
    public static string HALLOWEEN = "Halloween";

    public static string MINIBOSS = "Miniboss";
    public static string SURVIVAL3 = "3 Day";
    public static string SURVIVAL7 = "7 Day";
    public static string STORM_FIRE = "Fire Storm";
    public static string STORM_WATER = "Water Storm";
    public static string STORM_NATURE = "Nature Storm";
    public static string HORDE = "Horde";
    public static string QP_TOTAL = "Quest Progress";
    public static string QP_STONEWOOD = "Stonewood";
    public static string QP_PLANKERTON = "Plankerton";
    public static string QP_CANNY = "Canny Valley";
    public static string QP_TWINE = "Twine Peaks";

    public TextMeshProUGUI title;
    public TextMeshProUGUI value;
    public Image icon;

    public void loadInfo(string title, string value) {
        this.title.SetText(title + ":");
        this.value.SetText(value);

        // Uses the title without the colon, because loadIcon compares against the bare labels; an
        // unmatched title leaves the icon's sprite null.
        icon.sprite = loadIcon(title);

    }


    Sprite loadIcon(string title) {
        if (IconRemovalScript.hideIcons) {
            return IconRemovalScript.GetRemovedIcon();
        }

        // Exact matches are tested before prefix matches, and the prefix tests run in order, so
        // the first branch that matches wins.
        if (title.Equals(POWER_LEVEL)) {
            return Resources.Load<Sprite>("Images/Shared/PowerIcon");
        } else if (title.Equals(COMMANDER_LEVEL)) {
            return Resources.Load<Sprite>("Images/Shared/Leader");
        } else if (title.Equals(CB_LEVEL)) {
            return Resources.Load<Sprite>("Images/Shared/book");
        } else if (title.Equals(ZONES) ||
                    title.Equals(QP_TOTAL) ||
                    title.Equals(QP_STONEWOOD) ||
                    title.Equals(QP_PLANKERTON) ||
                    title.Equals(QP_CANNY) ||
                    title.Equals(QP_TWINE)
        ) {
            return Resources.Load<Sprite>("Images/Shared/zone");
        } else if (title.Equals(RES_STORED)) {
            return Resources.Load<Sprite>("Images/Shared/research");
        } else if (title.Equals(RES_UNCOLLECTED)) {
            return Resources.Load<Sprite>("Images/Shared/research");
        } else if (title.StartsWith(STORM)) {
            return Resources.Load<Sprite>("Images/Shared/StormZone");
        } else if (title.StartsWith(ALERT)) {
            return Resources.Load<Sprite>("Images/Shared/Clock");
        } else if (title.StartsWith(GROUP)) {
            return Resources.Load<Sprite>("Images/Shared/GroupMission");
        } else if (title.StartsWith(HALLOWEEN)) {
            return Resources.Load<Sprite>("Images/Shared/candy");
        } else if (title.StartsWith(MINIBOSS) || title.StartsWith(HORDE)) {
            return Resources.Load<Sprite>("Images/PerkIcons/Icon-Ninja-VigorousStrikes");
        } else if (title.StartsWith(SURVIVAL3)) {
            return Resources.Load<Sprite>("Images/Shared/Survival3");
        } else if (title.StartsWith(SURVIVAL7)) {
            return Resources.Load<Sprite>("Images/Shared/Survival7");
        } else if (title.StartsWith(STORM_FIRE)) {
            return Resources.Load<Sprite>("Images/Shared/PerkUp-Fire");
        } else if (title.StartsWith(STORM_WATER)) {
            return Resources.Load<Sprite>("Images/Shared/PerkUp-Water");
        } else if (title.StartsWith(STORM_NATURE)) {
            return Resources.Load<Sprite>("Images/Shared/PerkUp-Nature");
        } else {
            // With no match, the row's icon gets no sprite.
            return null;
        }
    }
}
