/*
 * Shows one hero class's name and portrait and opens related panels for it, each found with
 * FindObjectOfType at call time. init must run first, since every other method reads the class it
 * stores.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HeroInfoPanelScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Image portrait;
    
    private HeroClass heroClass;

    public void init(HeroClass heroClass)
    {
        this.heroClass = heroClass;
        title.SetText(heroClass.name);
        
        // A shared placeholder replaces the portrait when icons are hidden. Otherwise the sprite
        // is loaded by class name from Resources, which yields no sprite if nothing exists under
        // that path.
        if (IconRemovalScript.hideIcons)
        {
            portrait.sprite = IconRemovalScript.GetRemovedIcon();
        }
        else
        {
            portrait.sprite = Resources.Load<Sprite>("Images/Heroes/" +heroClass.name);
        }
    }

    public void showAbilities()
    {
        FindObjectOfType<AbilitiesListScript>().initList(heroClass.perks, heroClass.name + " Perks/Abilities", this);
    }

    public void loadSubClassesWithPerk(HeroPerk heroPerk)
    {
        var search = heroPerk.perkName;
        
        List<HeroSubClass> filteredHeroSubClasses = new List<HeroSubClass>();

        foreach (HeroSubClass subClass in heroClass.subClasses)
        {
            foreach (HeroPerkInfo subPerk in subClass.subPerks)
            {
                // The name match is exact and case-sensitive. The break adds a subclass only once,
                // even if several of its perks match.
                if (subPerk.name.Equals(search))
                {
                    filteredHeroSubClasses.Add(subClass);
                    break;
                }
            }
        }

        FindObjectOfType<SubClassListScript>().initList(filteredHeroSubClasses, heroPerk.perkName + " Heroes");

    }

    public void showSubclasses()
    {
        FindObjectOfType<SubClassListScript>().initList(heroClass.subClasses, heroClass.name + " Heroes");
    }
    public void showInfo()
    {
        FindObjectOfType<DialogPanelScript>().showPanel(heroClass.name + " Info", heroClass.desc);
    }

    public void showBonuses()
    {
        FindObjectOfType<BonusListScript>().init(heroClass);
    }
}
