/*
 * Fills four tabbed lists: mythic lead groups, lead categories, five survivor slots and defender
 * groups. `initList` stores the data, and the first `loadAndShow` builds all four lists at once.
 * Later calls only replay the tweener. Each show method loads, then switches the tab view to its
 * page.
 */
using MaterialUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using WhiteCat.Tween;

public class MyMythicLeadsListScript : MonoBehaviour
{
    public GameObject content;
    public GameObject prefab;

    public GameObject contentLeads;
    public GameObject prefabLeads;

    public GameObject contentSurvivors;
    public GameObject prefabSurvivors;

    public GameObject contentDefenders;
    public GameObject prefabDefenders;

    public Tweener tweener;
    public TabView tabView;

    List<MythicLeadGroup> groups;
    List<DefenderGroup> defenders;
    /// <summary>
    /// Once true, `loadAndShow` never rebuilds, so data passed to a later `initList` call is not
    /// shown.
    /// </summary>
    private bool loaded;

    private void Start()
    {
    }

    /// <summary>
    /// The groups and defenders lists from `initList` must be set before the first call.
    /// </summary>
    public void loadAndShow()
    {
        if (loaded)
        {
            tweener.enabled = true;
            return;
        }
        for (int i = 0; i < groups.Count; i++)
        {
            MythicLeadGroup group = groups[i];
            GameObject go = Instantiate(prefab);
            go.GetComponent<MyMythicSurvivorScript>().init(group);
            go.transform.SetParent(content.transform, false);
        }
        // Every group row is given a fixed height of 530, so 4 groups make the content 2120 tall.
        int fixedSize = 530;
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, fixedSize * groups.Count);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        addLeads();
        addSurvivors();
        addDefenders();
        loaded = true;
        tweener.enabled = true;
    }

    /// <summary>
    /// Rows here get a height of 710 each.
    /// </summary>
    private void addDefenders()
    {
        for (int i = 0; i < defenders.Count; i++)
        {
            DefenderGroup group = defenders[i];
            GameObject go = Instantiate(prefabDefenders);
            go.GetComponent<MyDefenderScript>().init(group);
            go.transform.SetParent(contentDefenders.transform, false);
        }
        int fixedSize = 710;
        contentDefenders.GetComponent<RectTransform>().sizeDelta = new Vector2(0, fixedSize * defenders.Count);
        contentDefenders.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Builds one entry per group category and passes both the plural category and its singular
    /// form.
    /// </summary>
    private void addLeads()
    {
        for (int i = 0; i < groups.Count; i++)
        {
            MythicLeadGroup group = groups[i];
            GameObject go = Instantiate(prefabLeads);
            go.GetComponent<MyLeadSurvivorsScript>().init(group.category, getSingleName(group.category), group.img);
            go.transform.SetParent(contentLeads.transform, false);
        }
        int fixedSize = 620;
        contentLeads.GetComponent<RectTransform>().sizeDelta = new Vector2(0, fixedSize * groups.Count);
        contentLeads.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    private void addSurvivors()
    {
        // Always builds exactly five survivor entries, indexed 0 to 4, whatever the data holds.
        for (int i = 0; i < 5; i++) 
        {
            GameObject go = Instantiate(prefabSurvivors);
            go.GetComponent<MySurvivorsScript>().init(i);
            go.transform.SetParent(contentSurvivors.transform, false);
        }
        int fixedSize = 370;
        contentSurvivors.GetComponent<RectTransform>().sizeDelta = new Vector2(0, fixedSize * 5);
        contentSurvivors.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// "Marksmen" is a special case; every other name just loses its last character, so
    /// "Outlanders" becomes "Outlander".
    /// </summary>
    string getSingleName(string category)
    {
        if (category.Equals("Marksmen"))
        {
            return "Marksman";
        }
        return category.Substring(0, category.Length - 1);//remove s
    }


    /// <summary>
    /// Only stores the references; nothing is built until `loadAndShow` runs.
    /// </summary>
    public void initList(List<MythicLeadGroup> groups, List<DefenderGroup> defenders)
    {
        this.groups = groups;
        this.defenders = defenders;
    }

    /// <summary>
    /// Page indices: 0 is mythic leads, 1 is leads, 2 is survivors and 3 is defenders.
    /// </summary>
    public void showSurvivorPage()
    {
        loadAndShow();
        tabView.SetPage(2);
    }
    public void showDefenderPage()
    {
        loadAndShow();
        tabView.SetPage(3);
    }
    public void showLeadsPage()
    {
        loadAndShow();
        tabView.SetPage(1);
    }
    public void showMythicLeadsPage()
    {
        loadAndShow();
        tabView.SetPage(0);
    }
}
