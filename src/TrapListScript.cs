/*
 * Shows trap cards in one scroll list and filters them by placement. The first loadAndShow builds
 * one card per trap and sorts each into a wall, ceiling or floor list; later calls only replay the
 * tween. When initList brings new data after a load, the cards and lists are cleared so the next
 * show rebuilds them. typeChanged shows or hides cards from those lists and resizes the content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrapListScript : MonoBehaviour
{
    public GameObject content;
    public GameObject prefab;
    private List<TrapInformation> traps;
    public WhiteCat.Tween.Tweener tweener;
    public Dropdown typeDD;

    private bool loaded = false;
    private List<GameObject> wallTraps = new List<GameObject>();
    private List<GameObject> ceilingTraps = new List<GameObject>();
    private List<GameObject> floorTraps = new List<GameObject>();

    public void loadAndShow()
    {
        if(loaded)
        {
            tweener.enabled = true;
            return;
        }
        load();
        loaded = true;
        tweener.enabled = true;
    }

    public void typeChanged()
    {
        filterTraps();
    }

    private void filterTraps()
    {
        // Dropdown index 0 shows every card, 1 only wall traps, 2 only ceiling traps and 3 only
        // floor traps.
        int selectedValue = typeDD.value;

        int shownCount = 0;

        foreach (GameObject box in wallTraps)
        {
            bool shown = (selectedValue == 0 || selectedValue == 1);
            if(shown)
            {
                ++shownCount;
            }
            box.SetActive(shown);
        }

        foreach (GameObject box in ceilingTraps)
        {
            bool shown = (selectedValue == 0 || selectedValue == 2);
            if (shown)
            {
                ++shownCount;
            }
            box.SetActive(shown);
        }

        foreach (GameObject box in floorTraps)
        {
            bool shown = (selectedValue == 0 || selectedValue == 3);
            if (shown)
            {
                ++shownCount;
            }
            box.SetActive(shown);
        }

        // Each card counts as 430 units tall. With 3 wall, 2 ceiling and 4 floor cards, picking
        // ceiling gives a height of 860 and picking all gives 3870.
        int height = 430;

        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, height * shownCount);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
    }

    private void load()
    {
        for (int i = 0; i < traps.Count; i++)
        {
            TrapInformation trap = traps[i];

            GameObject box = Instantiate(prefab);
            // The title decides the group: a title containing Wall goes to wall even if it also
            // contains Ceiling, and a title with neither counts as floor.
            if(trap.title.Contains("Wall"))
            {
                wallTraps.Add(box);
            } else if (trap.title.Contains("Ceiling"))
            {
                ceilingTraps.Add(box);
            } else
            {
                floorTraps.Add(box);
            }
            box.GetComponent<TrapInfoScript>().init(trap);
            box.transform.SetParent(content.transform, false);
        }

        int height = 430;

        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, height * traps.Count);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
    }

    private void clearContent()
    {
        // Walks backwards so that destroying a child does not shift the indices still to be
        // visited.
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }

    public void initList(List<TrapInformation> traps)
    {
        this.traps = traps;
        if(loaded)
        {
            // The wall, ceiling and floor lists are emptied with the cards, so a later filter
            // works on the rebuilt cards only.
            clearContent();
            wallTraps.Clear();
            ceilingTraps.Clear();
            floorTraps.Clear();
            loaded = false;
        }
    }
}
