/*
 * Shows one hero perk as a row with name, description and icon, and sizes that row by description
 * length. init returns the chosen height to the caller, and a click passes the perk to the parent
 * panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AbilityInfoScript : MonoBehaviour
{

    public TextMeshProUGUI title;
    public TextMeshProUGUI text;
    public Image portrait;

    HeroPerk heroPerk;
    HeroInfoPanelScript parentScript;

    public int init(HeroPerk heroPerk, HeroInfoPanelScript parentScript)
    {
        this.heroPerk = heroPerk;
        this.parentScript = parentScript;
        title.SetText(heroPerk.perkName);
        text.SetText(heroPerk.perkDesc);
        portrait.sprite = SpriteResolver.GetPerkIcon(heroPerk.perkImg);
        return adjustSize();
    }

    /// <summary>
    /// Picks the row height in steps by description length: under 50 characters gives 200, under
    /// 150 gives 300, under 200 gives 400, and anything longer gives 500. For example, 120
    /// characters gives 300.
    /// </summary>
    private int adjustSize()
    {
        int len = heroPerk.perkDesc.Length;
        int newSize = 400;
        if (len < 50)
        {
            newSize = 200;
        }
        else
        if (len < 150)
        {
            newSize = 300;
        }
        else
        if (len < 200)
        {
            newSize = 400;
        } else
        {
            newSize = 500;
        }
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1050, newSize);
        return newSize;
    }

    public void clicked()
    {
        if( heroPerk != null)
        {
            parentScript.loadSubClassesWithPerk(heroPerk);
        }
    }
}
