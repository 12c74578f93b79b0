/*
 * Builds a collection-book summary across heroes, traps, weapons, survivors, defenders, lead
 * survivors and events, with one row script per category. Start tints the rarity box images by
 * color index 0 to 5. Summarize limits free users: for those below supporter level 2 outside the
 * editor who are not temporary supporters, it counts uses in PlayerPrefs and, once four are used,
 * shows the support tweener instead. Otherwise it logs analytics and feeds each row data from
 * DataControlScript, creating event rows on demand and caching them by collection-book name, then
 * forces a layout rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WhiteCat.Tween;
using UnityEngine.Analytics;

public class CBSummaryScript : MonoBehaviour
{
    /// <summary>
    /// Each array is tinted with one rarity index, from common = 0 to mythic = 5.
    /// </summary>
    public Image[] commonBoxes, uncommonBoxes, rareBoxes, epicBoxes, legendaryBoxes, mythicBoxes;

    public DataControlScript dataScript;
    public Tweener supportInfoTweener;

    public CBSumHeroRowScript soldierRow, constructorRow, outlanderRow, ninjaRow;

    public CBSumTrapRowScript wallTrapRow, ceilingTrapRow, floorTrapRow;

    public CBSumWeaponRowScript assaultRow, shotgunRow, pistolRow, sniperRow, explosiveRow, swordsRow, axesRow, spearsRow, scythesRow, clubsRow, hardwareRow;

    public CBSumSurvivorRowScript survivorRow;
    public CBSumDefenderRowScript defenderRow;
    public CBSumLeadSurvivorRowScript leaderRow;

    public GameObject eventRowPrefab;
    public GameObject eventRowContent;
    /// <summary>
    /// Keyed by cb_name; rows are created once and reused, so a later Summarize recalculates
    /// existing rows instead of adding duplicates.
    /// </summary>
    public Dictionary<string, CBSumEventRowScript> eventRows = new Dictionary<string, CBSumEventRowScript>();

    /// <summary>
    /// PlayerPrefs counter of summaries run by free users.
    /// </summary>
    private string FREE_KEY = "CB_SUMMARY_FREE_USES";

    void Start()
    {
        colorBoxes();
    }

    void colorBoxes()
    {
        foreach(Image box in commonBoxes)
        {
            box.color = ColorResolveScript.getColorForRarity(0);
        }

        foreach(Image box in uncommonBoxes)
        {
            box.color = ColorResolveScript.getColorForRarity(1);
        }

        foreach(Image box in rareBoxes)
        {
            box.color = ColorResolveScript.getColorForRarity(2);
        }

        foreach(Image box in epicBoxes)
        {
            box.color = ColorResolveScript.getColorForRarity(3);
        }

        foreach(Image box in legendaryBoxes)
        {
            box.color = ColorResolveScript.getColorForRarity(4);
        }

        foreach(Image box in mythicBoxes)
        {
            box.color = ColorResolveScript.getColorForRarity(5);
        }
    }

    public void Summarize()
    {
        //Free uses check
        bool checkFreeUses = IAPControllerScript.getSupporterLevel() < 2 && !Application.isEditor;

        //If temp supporter, no need for free use check
        if (IAPControllerScript.isTempSupporter())
        {
            checkFreeUses = false;
        }

        if (checkFreeUses)
        { 
            int freeUses = PlayerPrefs.GetInt(FREE_KEY, 0);
            print("Free Uses: " + freeUses);

            // Counts 0 to 3 are allowed and raised by one, so calls one to four run and the fifth
            // call, seeing 4, opens the support info and stops without counting.
            if (freeUses == 4)
            {
                supportInfoTweener.enabled = true;
                return;
            } else
            {
                PlayerPrefs.SetInt(FREE_KEY, freeUses + 1);
            }
        }

        // Reports the count after any increment; supporters report the stored count unchanged.
        Analytics.CustomEvent("CBSummary", new Dictionary<string, object>
            {
                { "freeUses", PlayerPrefs.GetInt(FREE_KEY, 0) }
            });

        summarizeHeroes();
        summarizeTraps();
        summarizeWeapons();
        survivorRow.Calculate();
        defenderRow.Calculate(dataScript.getDefenders());
        leaderRow.Calculate(dataScript.getMythicLeads());
        summarizeEvents();

        // Rebuilds from the grandparent of the event rows so the resized event area and the other
        // rows lay out together.
        LayoutRebuilder.ForceRebuildLayoutImmediate(eventRowContent.transform.parent.parent.GetComponent<RectTransform>());
    }

    private void summarizeEvents()
    {
        // The static list set by EventNames.init; only events whose hasCB is true get a row.
        List<GameEventHolder> events = EventNames.getEvents();
        foreach(GameEventHolder geh in events)
        {
            if(geh.hasCB())
            {
                if(!eventRows.ContainsKey(geh.cb_name))
                {
                    GameObject rowObject = Instantiate(eventRowPrefab);
                    eventRows.Add(geh.cb_name, rowObject.GetComponent<CBSumEventRowScript>());
                    rowObject.transform.SetParent(eventRowContent.transform, false);
                }

                eventRows[geh.cb_name].Calculate(geh);
            }
        }

        RectTransform scrollTransform = eventRowContent.transform.parent.GetComponent<RectTransform>();
        // The scroll area height is SizeHelper's result for all cached rows plus another 100.
        float scrollHeight = SizeHelper.CalculateHeight(eventRowPrefab, eventRows.Values.Count, eventRowContent, 100.0f) + 100.0f;
        
        scrollTransform.sizeDelta = new Vector2(scrollTransform.sizeDelta.x, scrollHeight);
    }

    private void summarizeWeapons()
    {
        RangedWeaponHolder rw = dataScript.getRangedWeapons();
        MeleeWeaponHolder mw = dataScript.getMeleeWeapons();

        assaultRow.Calculate(rw.assaultRifles, "Assault Rifles");
        shotgunRow.Calculate(rw.shotguns, "Shotguns");
        pistolRow.Calculate(rw.pistols, "Pistols");
        sniperRow.Calculate(rw.snipers, "Snipers");
        explosiveRow.Calculate(rw.explosives, "Explosive Weapons");

        swordsRow.Calculate(mw.swords, "Swords");
        axesRow.Calculate(mw.axes, "Axes");
        spearsRow.Calculate(mw.spears, "Spears");
        scythesRow.Calculate(mw.scythes, "Scythes");
        clubsRow.Calculate(mw.clubs, "Clubs");
        hardwareRow.Calculate(mw.hardware, "Hardware");
    }

    private void summarizeTraps()
    {
        List<TrapInformation> allTraps = dataScript.getTraps();
        List<TrapInformation> wallTraps = new List<TrapInformation>();
        List<TrapInformation> ceilingTraps = new List<TrapInformation>();
        List<TrapInformation> floorTraps = new List<TrapInformation>();

        // Classified by title substring, with "Wall" checked first, so a title containing both
        // words counts as a wall trap; any other title, including one with neither word, counts as
        // a floor trap.
        foreach(TrapInformation ti in allTraps)
        {
            if(ti.title.Contains("Wall"))
            {
                wallTraps.Add(ti);
            } else if(ti.title.Contains("Ceiling"))
            {
                ceilingTraps.Add(ti);
            } else
            {
                floorTraps.Add(ti);
            }
        }

        wallTrapRow.Calculate(wallTraps, "Wall");
        ceilingTrapRow.Calculate(ceilingTraps, "Ceiling");
        floorTrapRow.Calculate(floorTraps, "Floor");
    }

    /// <summary>
    /// Names must match exactly; a class that isn't found leaves its variable null, and that null
    /// is passed to the row. If a name repeats, the last match wins.
    /// </summary>
    private void summarizeHeroes()
    {
        List<HeroClass> hClasses = dataScript.getHeroes();
        HeroClass sClass = null;
        HeroClass nClass = null;
        HeroClass oClass = null;
        HeroClass cClass = null;

        foreach(HeroClass hClass in hClasses)
        {
            if(hClass.name.Equals("Soldier"))
            {
                sClass = hClass;
            }

            if(hClass.name.Equals("Outlander"))
            {
                oClass = hClass;
            }

            if(hClass.name.Equals("Ninja"))
            {
                nClass = hClass;
            }

            if(hClass.name.Equals("Constructor"))
            {
                cClass = hClass;
            }
        }

        soldierRow.Calculate(sClass);
        constructorRow.Calculate(cClass);
        ninjaRow.Calculate(nClass);
        outlanderRow.Calculate(oClass);
    }

    public void showHelp()
    {
        // Uses the first DialogPanelScript found in the scene.
        DialogPanelScript dps = FindObjectOfType<DialogPanelScript>();
        dps.showPanel("Collection Book Summary Help", "This Tool will go through all of the Collection Book Data to create a summary based on Type and Rarity.\n\nApart from getting an overview of your missing items, you may also tap any stat to view / edit them.\n\nThis is a supporter feature and may only be used four times by free users, as a preview of the feature.");
    }

}
