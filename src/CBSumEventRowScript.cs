using TMPro;
using UnityEngine;

/// <summary>
/// Summary row of one event's collection book: its heroes and weapons per rarity, booked out of
/// all. A tap opens the event's list.
/// </summary>
public class CBSumEventRowScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI[] stats;

    private GameEventHolder eventHolder;

    public void Calculate(GameEventHolder eventHolder)
    {
        this.eventHolder = eventHolder;
        title.SetText(eventHolder.cb_name);
        int[] booked = new int[6], total = new int[6];
        foreach (HeroSubClass hero in eventHolder.heroes)
        {
            foreach (int r in hero.rarities)
            {
                total[r]++;
                if (CBStatusItemScript.isMarked(hero.getBookedKey(r))) booked[r]++;
            }
        }
        foreach (BaseWeapon weapon in eventHolder.weapons)
        {
            if (weapon.unique) continue;
            int r = ColorResolveScript.getIntForRarity(weapon.rarity);
            total[r]++;
            if (CBStatusItemScript.isMarked(weapon.GetBookedKey())) booked[r]++;
        }
        CBSumHeroRowScript.showCounts(stats, booked, total);
    }

    public void statClicked(int rarity)
    {
        FindObjectOfType<CBEventListScript>().initShow(eventHolder);
    }
}
