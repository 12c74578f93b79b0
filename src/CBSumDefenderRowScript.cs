using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Summary row of the defenders: per rarity, how many defender categories are booked out of those
/// that come in it. A tap opens the defenders page.
/// </summary>
public class CBSumDefenderRowScript : MonoBehaviour
{
    public TextMeshProUGUI[] stats;

    public void Calculate(List<DefenderGroup> defenders)
    {
        int[] booked = new int[6], total = new int[6];
        foreach (DefenderGroup group in defenders)
        {
            foreach (int r in group.rarities)
            {
                total[r]++;
                if (CBStatusItemScript.isMarked(MyDefenderScript.getBookedKey(group, r))) booked[r]++;
            }
        }
        CBSumHeroRowScript.showCounts(stats, booked, total);
    }

    public void statClicked(int rarity)
    {
        FindObjectOfType<MyMythicLeadsListScript>().showDefenderPage();
    }
}
