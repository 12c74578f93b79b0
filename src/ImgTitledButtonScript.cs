using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One resource in the resources list: name, icon and rarity colour, with its uses, sources and
/// tiers. The row grows with the number of lines.
/// </summary>
public class ImgTitledButtonScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI text;
    public Image icon;
    public Image background;

    public void init(Resource resource)
    {
        title.SetText(resource.name);
        icon.sprite = SpriteResolver.GetResourceSprite(resource.name);
        background.color = ColorResolveScript.getColorForRarity(resource.rarity);
        string info = "Rarity: " + resource.rarity
            + "\nUses: " + string.Join(", ", resource.uses)
            + "\nSources: " + string.Join(", ", resource.sources)
            + "\nTiers: " + string.Join(", ", resource.tiers);
        text.SetText(info);
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1050, 150 + 50 * info.Split('\n').Length);
    }
}
