/*
 * Shows a trap with its description, a row of rarity boxes, and the stats and ingredients of the
 * selected rarity. init shows only the boxes for rarities the trap has and selects the first
 * version's rarity. rarityClicked moves the selected frame and rebuilds the stats text and
 * ingredient slots. Start tints each box fill by its rarity and frames the selected box again.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrapInfoPanelScript : MonoBehaviour
{

    public GameObject[] rarityBoxes;
    public GameObject[] ingredients;
    public TextMeshProUGUI title;
    public TextMeshProUGUI statsTitle;
    public TextMeshProUGUI desc;
    public TextMeshProUGUI statsText;
    public Image portrait;
    public WhiteCat.Tween.Tweener tweener;

    private TrapInformation trap;
    private Color baseColor;
    private Color selectedColor;
    private int rarityIndex;

    // Colors are set on Awake, so an init before Start already uses them.
    void Awake()
    {
        ColorUtility.TryParseHtmlString("#444444FF", out baseColor);
        ColorUtility.TryParseHtmlString("#C31A1AFF", out selectedColor);
    }

    // Use this for initialization
    void Start()
    {
        load();
    }

    private void load()
    {
        // The box at index i always gets the color for rarity i, so rarityBoxes must be ordered by
        // the rarity numbering of ColorResolveScript.
        for (var i=0; i < rarityBoxes.Length; i++)
        {
            Color color = ColorResolveScript.getColorForRarity(i);
            rarityBoxes[i].transform.Find("Fill").GetComponent<Image>().color = color;
        }
        rarityBoxes[rarityIndex].transform.Find("Frame").GetComponent<Image>().color = selectedColor;
    }

    internal void init(TrapInformation trap)
    {
        this.trap = trap;
        title.SetText(trap.title);
        desc.SetText(trap.description);
        if (IconRemovalScript.hideIcons)
        {
            portrait.sprite = IconRemovalScript.GetRemovedIcon();
        } else
        {
            portrait.sprite = Resources.Load<Sprite>("Images/Traps/"+ trap.img);
        }

        // The first version's rarity is the starting selection; the boxes for rarities with no
        // version stay hidden.
        rarityIndex = ColorResolveScript.getIntForRarity(trap.versions[0].rarity);
        foreach( GameObject go in rarityBoxes)
        {
            go.SetActive(false);
        }
        foreach( TrapVersion version in trap.versions)
        {
            rarityBoxes[ColorResolveScript.getIntForRarity(version.rarity)].SetActive(true);
        }

        rarityClicked(rarityIndex);
        tweener.enabled = true;
    }

    private void refreshInfo()
    {
        string rarity = ColorResolveScript.getRarityForRarityInt(rarityIndex);
        statsTitle.SetText("Trap Stats - " + rarity);
        // Finds the version whose rarity name matches the selected index, so the selected box must
        // be one the trap has a version for.
        TrapVersion version = null;
        foreach( TrapVersion tempVersion in trap.versions)
        {
            if (tempVersion.rarity.Equals(rarity))
            {
                version = tempVersion;
                break;
            }
        }
        string statsDisplay = string.Empty;
        // Traps whose title starts with "Healing" or "Cozy" show the damage value labelled as
        // healing.
        if (trap.title.StartsWith("Healing") || trap.title.StartsWith("Cozy"))
        {
            statsDisplay += "Healing: " + version.damage;
        }
        else
        {
            statsDisplay += "Damage: " + version.damage;
        }
        statsDisplay += "\nDelay: " + version.delay + " s";
        statsDisplay += "\nReload: " + version.reload + " s";
        // The stun, crit, knockback and impact lines appear only when their value is greater than
        // zero. Crit damage is shown only together with a positive crit chance.
        if (version.stun > 0)
        {
            statsDisplay += "\nStun: " + version.stun + " s";
        }
        if (version.critchance > 0)
        {
            statsDisplay += "\nCrit Chance: " + version.critchance + "%";
            statsDisplay += "\nCrit Damage: " + version.critdamage + "%";
        }
        statsDisplay += "\nDurability: " + version.durability;
        if (version.knockback > 0)
        {
            statsDisplay += "\nKnockback: " + version.knockback;
        }
        if (version.impact > 0)
        {
            statsDisplay += "\nImpact: " + version.impact;
        }
        statsText.SetText(statsDisplay);
        List<Ingredient> listIngredients = version.ingredients;
        // Fills up to four slots. For example, two ingredients fill slots 0 and 1 and hide slots 2
        // and 3. Each slot holds the quantity at child 0, the icon under child 1 and the name at
        // child 2. Ingredients past the fourth are not shown.
        for (int i=0; i < 4; i++)
        {
            if ( i > listIngredients.Count - 1)
            {
                ingredients[i].SetActive(false);
            } else
            {
                Ingredient ingredient = listIngredients[i];
                ingredients[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(ingredient.quantity.ToString());
                ingredients[i].transform.GetChild(2).GetComponent<TextMeshProUGUI>().SetText("" + ingredient.name);
                ingredients[i].transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = SpriteResolver.GetResourceSprite(ingredient.name);
                ingredients[i].SetActive(true);
            }
        }
    }

    public void rarityClicked( int i)
    {
        // All frames go back to the base color before the clicked one gets the selected color, so
        // exactly one box is framed.
        resetBoxes(rarityBoxes);
        rarityIndex = i;
        rarityBoxes[rarityIndex].transform.Find("Frame").GetComponent<Image>().color = selectedColor;
        refreshInfo();
    }

    private void resetBoxes(GameObject[] boxes)
    {
        foreach (var box in boxes)
        {
            box.transform.Find("Frame").GetComponent<Image>().color = baseColor;
        }
    }
}
