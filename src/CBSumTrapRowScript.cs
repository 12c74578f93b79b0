using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Summary row of one trap placement: per rarity, how many trap versions are booked out of all.
/// Tapping a rarity lists its versions that are not booked yet.
/// </summary>
public class CBSumTrapRowScript : MonoBehaviour
{
    public TextMeshProUGUI[] stats;

    private List<TrapInformation> traps;
    private string label;

    public void Calculate(List<TrapInformation> traps, string label)
    {
        this.traps = traps;
        this.label = label;
        int[] booked = new int[6], total = new int[6];
        foreach (TrapInformation trap in traps)
        {
            foreach (TrapVersion version in trap.versions)
            {
                int r = ColorResolveScript.getIntForRarity(version.rarity);
                total[r]++;
                if (CBStatusItemScript.isMarked(trap.getBookedKey(r))) booked[r]++;
            }
        }
        CBSumHeroRowScript.showCounts(stats, booked, total);
    }

    public void statClicked(int rarity)
    {
        List<TrapInformation> missing = traps.FindAll(t => t.versions.Exists(v => ColorResolveScript.getIntForRarity(v.rarity) == rarity) && !CBStatusItemScript.isMarked(t.getBookedKey(rarity)));
        FindObjectOfType<MyTrapsListScript>().initWithSubList(missing, "Missing " + ColorResolveScript.getRarityForRarityInt(rarity) + " " + label + " Traps", rarity);
    }
}
