/*
 * Drives a two-axis filter panel (squad size and platform) for a PvP profile view, plus a "total"
 * option that clears both axes. Each selection repaints every button to the unselected look,
 * records the choice, and fills the other axis with its first available option. It then highlights
 * the choice and asks the parent search script to refilter, and that script reads the state back
 * through the getters. init must run before reset, because reset uses the parent reference and the
 * colors that init sets.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

public class PvPProfileFilterScript : MonoBehaviour
{
    /// <summary>
    /// Index order matters: squadValue and platformValue index straight into these arrays.
    /// </summary>
    public GameObject[] squadButtons; // 0 - Solo, 1 - Duo, 2 - SQuad
    public GameObject[] platformButtons; //0 - PC, 1 - XB, 2 - PS

    public VectorImage mainIcon1;
    public VectorImage mainIcon2;

    public TextMeshProUGUI totalText;

    private SSOPvPSearchScript parent;

    private Color selectedBGColor;
    private Color enabledBGColor;
    private Color disabledBGColor;
    private Color enabledTextColor;
    private Color disabledTextColor;

    private bool hasSolo;
    private bool hasDuo;
    private bool hasSquads;

    private bool hasPC;
    private bool hasXB;
    private bool hasPS;

    /// <summary>
    /// -1 means no filter on that axis. This holds only while totalSelected is true.
    /// </summary>
    int squadValue = -1; //Current Squad Filter
    int platformValue = -1; //Current Platform Filter
    bool totalSelected = true; //Is the total button selected?


    public void init(SSOPvPSearchScript parent)
    {
        this.parent = parent;
        initColors();
    }

    private void initColors()
    {
        ColorUtility.TryParseHtmlString("#7F3899FF", out selectedBGColor);
        ColorUtility.TryParseHtmlString("#543161FF", out enabledBGColor);
        ColorUtility.TryParseHtmlString("#5E5E5EFF", out disabledBGColor);
        ColorUtility.TryParseHtmlString("#FFFFFF", out enabledTextColor);
        // Eight-digit hex includes alpha, so this is black at partial opacity.
        ColorUtility.TryParseHtmlString("#00000090", out disabledTextColor);
    }

    /// <summary>
    /// Every button, even an enabled one, gets the dimmed text and icon color here. setSelected
    /// then brightens only the chosen buttons.
    /// </summary>
    private void updateFilterButton(GameObject button, bool enabled)
    {
        button.GetComponent<Button>().interactable = enabled;
        button.GetComponent<Image>().color = enabled ? enabledBGColor : disabledBGColor;
        button.GetComponentInChildren<TextMeshProUGUI>().color = disabledTextColor;
        button.GetComponentInChildren<VectorImage>().color = disabledTextColor;
    }

    /// <summary>
    /// Stores which options exist for the current profile and returns to the total view. Passing
    /// true skips applyFiltering.
    /// </summary>
    internal void reset(bool hasSolo, bool hasDuo, bool hasSquads, bool hasPC, bool hasXB, bool hasPS)
    {
        this.hasSolo = hasSolo;
        this.hasDuo = hasDuo;
        this.hasSquads = hasSquads;

        this.hasPC = hasPC;
        this.hasXB = hasXB;
        this.hasPS = hasPS;

        // Internal call, so the parent is not asked to refilter during a reset.
        totalFilterClicked(true);
    }

    public void totalFilterClicked()
    {
        totalFilterClicked(false);
    }

    private void totalFilterClicked(bool intern)
    {
        resetAllButtons();
        totalSelected = true;
        squadValue = -1;
        platformValue = -1;
        setSelected();
        if (!intern)
        {
            parent.applyFiltering();
        }
    }

    private void resetAllButtons()
    {
        updateFilterButton(squadButtons[0], hasSolo);
        updateFilterButton(squadButtons[1], hasDuo);
        updateFilterButton(squadButtons[2], hasSquads);

        updateFilterButton(platformButtons[0], hasPC);
        updateFilterButton(platformButtons[1], hasXB);
        updateFilterButton(platformButtons[2], hasPS);

        mainIcon1.color = disabledTextColor;
        mainIcon2.color = disabledTextColor;
        totalText.color = disabledTextColor;
    }

    /// <summary>
    /// Choosing a squad also fixes a platform, so setSelected always has two valid indices when
    /// total is not selected.
    /// </summary>
    public void squadSelected(int i)
    {
        resetAllButtons();
        totalSelected = false;
        squadValue = i;
        if (platformValue == -1)
        {
            //Automatically set platform if none is selected
            selectFirstPlatform();
        }
        setSelected();
        parent.applyFiltering();
    }

    /// <summary>
    /// Falls back to index 2 when neither PC nor XB is available, whether or not hasPS is set. For
    /// example, hasPC=false and hasXB=false gives platformValue 2.
    /// </summary>
    private void selectFirstPlatform()
    {
        if (hasPC)
        {
            platformValue = 0;
        }
        else if (hasXB)
        {
            platformValue = 1;
        }
        else
        {
            platformValue = 2;
        }
    }

    public void platformSelected(int i)
    {
        resetAllButtons();
        totalSelected = false;
        platformValue = i;
        if (squadValue == -1) //Automatically set squad if none is selected
        {
            selectFirstSquad();
        }
        setSelected();
        parent.applyFiltering();
    }

    private void selectFirstSquad()
    {
        if (hasSolo)
        {
            squadValue = 0;
        }
        else if (hasDuo)
        {
            squadValue = 1;
        }
        else
        {
            squadValue = 2;
        }
    }

    public bool isTotalSelected()
    {
        return totalSelected;
    }

    public int getSquadValue()
    {
        return squadValue;
    }

    public int getPlatformValue()
    {
        return platformValue;
    }

    /// <summary>
    /// The else branch indexes the arrays with squadValue and platformValue, so neither may be -1
    /// here.
    /// </summary>
    private void setSelected()
    {
        if(totalSelected)
        {
            mainIcon1.color = enabledTextColor;
            mainIcon2.color = enabledTextColor;
            totalText.color = enabledTextColor;
        }
        else
        {
            GameObject button = squadButtons[squadValue];
            button.GetComponent<Image>().color = selectedBGColor;
            button.GetComponentInChildren<TextMeshProUGUI>().color = enabledTextColor;
            button.GetComponentInChildren<VectorImage>().color = enabledTextColor;

            button = platformButtons[platformValue];
            button.GetComponent<Image>().color = selectedBGColor;
            button.GetComponentInChildren<TextMeshProUGUI>().color = enabledTextColor;
            button.GetComponentInChildren<VectorImage>().color = enabledTextColor;
        }
    }
}
