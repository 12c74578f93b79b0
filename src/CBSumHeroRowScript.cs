using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Summary row of one hero class: per rarity, how many heroes are booked out of all. Tapping a
/// rarity lists that rarity's heroes that are not booked yet.
/// </summary>
public class CBSumHeroRowScript : MonoBehaviour
{
    public TextMeshProUGUI[] stats;

    private HeroClass heroClass;

    /// <summary>
    /// A null class, one the data lacks, shows no counts.
    /// </summary>
    public void Calculate(HeroClass heroClass)
    {
        this.heroClass = heroClass;
        int[] booked = new int[6], total = new int[6];
        if (heroClass != null)
        {
            foreach (HeroSubClass sub in heroClass.subClasses)
            {
                foreach (int r in sub.rarities)
                {
                    total[r]++;
                    if (CBStatusItemScript.isMarked(sub.getBookedKey(r))) booked[r]++;
                }
            }
        }
        showCounts(stats, booked, total);
    }

    /// <summary>
    /// Writes "booked/total" into each rarity's box, or "-" where nothing of that rarity exists.
    /// </summary>
    internal static void showCounts(TextMeshProUGUI[] stats, int[] booked, int[] total)
    {
        for (int r = 0; r < stats.Length; r++)
        {
            stats[r].SetText(total[r] == 0 ? "-" : booked[r] + "/" + total[r]);
        }
    }

    public void statClicked(int rarity)
    {
        if (heroClass == null) return;
        List<HeroSubClass> missing = heroClass.subClasses.FindAll(s => System.Array.IndexOf(s.rarities, rarity) >= 0 && !CBStatusItemScript.isMarked(s.getBookedKey(rarity)));
        FindObjectOfType<MyHeroesListScript>().initWithSubList(missing, "Missing " + ColorResolveScript.getRarityForRarityInt(rarity) + " " + heroClass.name + "s", rarity);
    }
}
