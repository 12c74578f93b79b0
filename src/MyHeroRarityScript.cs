using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One rarity of a hero in the collection book lists: name, rarity colour and portrait, with the
/// owned and booked marks on the same keys as the hero detail bar.
/// </summary>
public class MyHeroRarityScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Image portrait;
    public Image background;
    public Toggle ownedToggle;
    public Toggle bookedToggle;

    public void init(HeroSubClass hero, int rarity)
    {
        title.SetText(hero.GetPresentingName());
        background.color = ColorResolveScript.getColorForRarity(rarity);
        portrait.sprite = SpriteResolver.GetHeroIcon(hero.img);
        CBStatusItemScript.bindMark(ownedToggle, hero.getOwnedKey(rarity));
        CBStatusItemScript.bindMark(bookedToggle, hero.getBookedKey(rarity));
    }
}
