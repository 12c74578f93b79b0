using TMPro;
using UnityEngine;

/// <summary>
/// Summary row of the survivors: per rarity, common to legendary, whether it is booked. A tap opens
/// the survivors page.
/// </summary>
public class CBSumSurvivorRowScript : MonoBehaviour
{
    public TextMeshProUGUI[] stats;

    public void Calculate()
    {
        int[] booked = new int[6], total = new int[6];
        for (int r = 0; r < 5; r++)
        {
            total[r] = 1;
            if (CBStatusItemScript.isMarked(MySurvivorsScript.getBookedKey(r))) booked[r] = 1;
        }
        CBSumHeroRowScript.showCounts(stats, booked, total);
    }

    public void statClicked(int rarity)
    {
        FindObjectOfType<MyMythicLeadsListScript>().showSurvivorPage();
    }
}
