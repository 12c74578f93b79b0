using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One hero in a hero list: presenting name and portrait. A tap opens the hero's detail panel.
/// </summary>
public class HeroSubClassInfoScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Image portrait;

    private HeroSubClass subClass;

    public void init(HeroSubClass subClass)
    {
        this.subClass = subClass;
        title.SetText(subClass.GetPresentingName());
        portrait.sprite = SpriteResolver.GetHeroIcon(subClass.img);
    }

    public void clicked()
    {
        FindObjectOfType<SubClassInfoPanelScript>().init(subClass);
    }
}
