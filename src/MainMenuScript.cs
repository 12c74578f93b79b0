/*
 * Switches the main menu between a PvE panel and a PvP panel, keeps the choice in PlayerPrefs, and
 * logs analytics events for app start, welcome-dialog choices and the help links. Start reads the
 * saved mode and switchMenu flips and saves it. Both then call adjustMenu, which keeps exactly one
 * panel active and rewrites the title to match.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
    public GameObject pveMenuGO;
    public GameObject pvpMenuGO;
    public TextMeshProUGUI title;
    public WhiteCat.Tween.Tweener welcomeDialogTweener;

    private string PvE_TEXT = "<#14c1fa>Save the World (PvE) Mode </color>\n<size=-10><#f90236>-Tap for Battle Royale (PvP)</color></size>";
    private string PvP_TEXT = "<#f90236>Battle Royale (PvP) Mode </color>\n<size=-10><#14c1fa>-Tap for Save the World (PvE)</color></size>";
    private bool pveMenu = true;

    void Start()
    {
        // A missing key defaults to 1, so a first launch opens in PvE; any stored value other than
        // 1 means PvP.
        pveMenu = PlayerPrefs.GetInt("MENU_PVE", 1) == 1;
        Analytics.CustomEvent("AppStart", new Dictionary<string, object> { { "menu", pveMenu ? "pve" : "pvp" } });
        adjustMenu();
    }

    public void switchMenu()
    {
        pveMenu = !pveMenu;
        PlayerPrefs.SetInt("MENU_PVE", pveMenu ? 1 : 0);
        adjustMenu();
    }

    private void adjustMenu()
    {
        pveMenuGO.SetActive(pveMenu);
        pvpMenuGO.SetActive(!pveMenu);
        title.SetText(pveMenu ? PvE_TEXT : PvP_TEXT);
        // Runs after every panel toggle, on start as well as on each switch.
        IconRemovalScript.FixIcons();
    }

    public void welcomePvE()
    {
        Analytics.CustomEvent("WelcomeDialog", new Dictionary<string, object> { { "mode", "pve" } });
        PlayerPrefs.SetInt("SSO_AUTO", 1);
        welcomeDialogTweener.enabled = true;
        // FindObjectOfType returns null when no SSOController is in the scene, and the refresh
        // call would then throw a NullReferenceException.
        FindObjectOfType<SSOController>().refresh(true);
    }

    public void welcomePvP()
    {
        Analytics.CustomEvent("WelcomeDialog", new Dictionary<string, object> { { "mode", "pvp" } });
        // Switches the mode to PvP only if the current mode is PvE.
        if (pveMenu)
        {
            // Going through switchMenu also saves PvP to PlayerPrefs and swaps the panels and the
            // title.
            switchMenu();
        }
        welcomeDialogTweener.enabled = true;
    }

    public void showOfficialMobile()
    {
        Analytics.CustomEvent("WelcomeDialog", new Dictionary<string, object> { { "lookingforgame", "site" } });
        Application.OpenURL("http://www.fortnite.com/mobile");
    }

    public void showOfficialFAQ()
    {
        Analytics.CustomEvent("WelcomeDialog", new Dictionary<string, object> { { "lookingforgame", "faq" } });
        Application.OpenURL("https://www.reddit.com/r/FortNiteBR/comments/83x7ew/fortnite_mobile_faq/");
    }

    public void showWelcome()
    {
        welcomeDialogTweener.enabled = true;
    }
}
