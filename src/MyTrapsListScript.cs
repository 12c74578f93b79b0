/*
 * Shows the player's traps as rows, one row per trap version. The full view is built lazily by
 * `loadAndShow` and narrowed by a type dropdown. `initWithSubList` shows a given list instead,
 * with booked versions hidden and an optional rarity filter. In that view the dropdown is hidden,
 * and the scroll view's top offset follows whether the dropdown is visible. The `loaded` flag
 * tracks whether the full view is what is currently on screen.
 */
using MaterialUI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;

public class MyTrapsListScript : MonoBehaviour
{
    public TextMeshProUGUI title;

    public GameObject content;
    public GameObject prefab;
    public GameObject vertSpacePrefab;
    public Tweener tweener;
    public Dropdown typeDD;
    public GameObject scrollView;
    /// <summary>
    /// True only while the full dropdown view is built; `initList` and `initWithSubList` clear it
    /// so the next `loadAndShow` rebuilds.
    /// </summary>
    private bool loaded;

    private List<TrapInformation> traps;

    /// <summary>
    /// When new data arrives after a build, the old rows are cleared so that stale traps are not
    /// shown.
    /// </summary>
    public void initList(List<TrapInformation> traps)
    {
        this.traps = traps;
        if (loaded)
        {
            clearContent();
            loaded = false;
        }
    }

    /// <summary>
    /// Re-shows the dropdown before sizing the scroll view, since `updateScrollView` reads its
    /// visibility.
    /// </summary>
    private void load()
    {
        title.SetText("My Traps");
        typeDD.transform.parent.gameObject.SetActive(true);
        generateSubPrefabs(getTrapsByFilter(), false, -1);
        updateScrollView();
    }

    /// <summary>
    /// The visible dropdown takes extra room at the top, so the scroll view starts 217 down instead
    /// of 132.
    /// </summary>
    void updateScrollView()
    {
        if (typeDD.transform.parent.gameObject.activeSelf)
        {
            scrollView.GetComponent<RectTransform>().offsetMax = new Vector2(0, -217);
        }
        else
        {
            scrollView.GetComponent<RectTransform>().offsetMax = new Vector2(0, -132);
        }
    }

    /// <summary>
    /// Rebuilds the full view from the current dropdown value.
    /// </summary>
    public void typeChanged()
    {
        load();
    }

    /// <summary>
    /// Dropdown values: 0 is all, 1 is wall traps, 2 is ceiling traps and 3 is everything else. A
    /// title containing both "Wall" and "Ceiling" counts as a wall trap because that test runs
    /// first.
    /// </summary>
    List<TrapInformation> getTrapsByFilter()
    {
        List<TrapInformation> list = new List<TrapInformation>();
        int type = typeDD.value;
        foreach (TrapInformation ti in traps)
        {
            //wall
            if (ti.title.Contains("Wall"))
            {
                bool accept = type == 0 || type == 1;
                if (accept)
                {
                    list.Add(ti);
                }
                continue;
            }
            //ceiling
            if (ti.title.Contains("Ceiling"))
            {
                bool accept = type == 0 || type == 2;
                if (accept)
                {
                    list.Add(ti);
                }
                continue;
            }
            //Other
            {
                bool accept = type == 0 || type == 3;
                if (accept)
                {
                    list.Add(ti);
                }
                continue;
            }
        }
        return list;
    }

    /// <summary>
    /// Leaves `loaded` false so that a later `loadAndShow` replaces this sub list with the full
    /// view.
    /// </summary>
    public void initWithSubList(List<TrapInformation> traps, string titleStr, int rarityFilter)
    {
        if (traps.Count == 0)
        {
            ToastManager.Show("Nothing to show", null);
            return;
        }
        title.SetText(titleStr);
        typeDD.transform.parent.gameObject.SetActive(false);
        generateSubPrefabs(traps, true, rarityFilter);
        loaded = false;
        updateScrollView();
        tweener.enabled = true;
    }

    /// <summary>
    /// Rarity is an int converted from each version's rarity and compared with `rarityFilter`; -1
    /// disables the filter.
    /// </summary>
    private void generateSubPrefabs(List<TrapInformation> traps, bool excludeBooked, int rarityFilter)
    {
        clearContent();
        int count = 0;
        for (int i = 0; i < traps.Count; i++)
        {
            TrapInformation trap = traps[i];
            foreach (TrapVersion version in trap.versions)
            {
                int rar = ColorResolveScript.getIntForRarity(version.rarity);
                if (rarityFilter > -1 && rar != rarityFilter)
                {
                    continue;
                }
                if (excludeBooked)
                {
                    // The booked key is built per trap and rarity, and only a stored value of 1
                    // hides the row.
                    bool booked = PlayerPrefs.GetInt(trap.getBookedKey(rar), 0) == 1;
                    if (booked)
                    {
                        continue;
                    }
                }
                GameObject go = Instantiate(prefab);
                count++;
                go.GetComponent<MyTrapScript>().init(trap, ColorResolveScript.getIntForRarity(version.rarity));
                go.transform.SetParent(content.transform, false);
            }
            // A spacer follows every trap, but unlike the rows it adds nothing to the computed
            // height.
            GameObject vert_go = Instantiate(vertSpacePrefab);
            vert_go.transform.SetParent(content.transform, false);
        }
        int fixedSize = 180;
        // Height counts only the rows at 180 each; for example, 5 rows give 900.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, fixedSize * count);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// The first call, or the first after a reset, builds the full view; later calls only replay
    /// the tweener.
    /// </summary>
    public void loadAndShow()
    {
        if (loaded)
        {
            tweener.enabled = true;
            return;
        }
        load();
        loaded = true;
        tweener.enabled = true;
    }

    /// <summary>
    /// Clears from the last child to the first so that the indices stay valid while destroying.
    /// </summary>
    private void clearContent()
    {
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }
}
