using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One perk of a hero: its name, what it requires, and the resolved perk's description and icon.
/// init returns the row height so the detail panel can size its list.
/// </summary>
public class PerkInfoRowScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI req;
    public TextMeshProUGUI text;
    public Image portrait;

    /// <summary>
    /// A perk name with no matching class perk has no resolved perk; it shows no description and
    /// the placeholder icon.
    /// </summary>
    public int init(HeroPerkInfo perk)
    {
        title.SetText(perk.name);
        req.SetText(perk.req);
        string desc = perk.resolved == null ? string.Empty : perk.resolved.perkDesc;
        text.SetText(desc);
        portrait.sprite = perk.resolved == null ? SpriteResolver.GetNASpriteSmall() : SpriteResolver.GetPerkIcon(perk.resolved.perkImg);

        // Same steps as AbilityInfoScript: under 50 characters 200, under 150 300, under 200 400,
        // otherwise 500.
        int len = desc.Length;
        int height = len < 50 ? 200 : len < 150 ? 300 : len < 200 ? 400 : 500;
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1050, height);
        return height;
    }
}
