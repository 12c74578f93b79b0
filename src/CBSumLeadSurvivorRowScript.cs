using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Summary row of the lead survivors: the lead categories per rarity and the mythic leads, booked
/// out of all. Tapping mythic opens the mythic leads page, any other rarity the leads page.
/// </summary>
public class CBSumLeadSurvivorRowScript : MonoBehaviour
{
    public TextMeshProUGUI[] stats;

    public void Calculate(List<MythicLeadGroup> groups)
    {
        int[] booked = new int[6], total = new int[6];
        foreach (MythicLeadGroup group in groups)
        {
            foreach (int r in MyLeadSurvivorsScript.RARITIES)
            {
                total[r]++;
                if (CBStatusItemScript.isMarked(MyLeadSurvivorsScript.getBookedKey(group.category, r))) booked[r]++;
            }
            foreach (MythicLead lead in group.leaders)
            {
                total[MyMythicSurvivorScript.RARITY]++;
                if (CBStatusItemScript.isMarked(MyMythicSurvivorScript.getBookedKey(lead))) booked[MyMythicSurvivorScript.RARITY]++;
            }
        }
        CBSumHeroRowScript.showCounts(stats, booked, total);
    }

    public void statClicked(int rarity)
    {
        MyMythicLeadsListScript list = FindObjectOfType<MyMythicLeadsListScript>();
        if (rarity == MyMythicSurvivorScript.RARITY) list.showMythicLeadsPage();
        else list.showLeadsPage();
    }
}
