/*
 * Builds a scrolling list of hero rows, one row per sub class and rarity, under a shared content
 * object. `init` must run first to pick out the four hero classes by name; the four show methods
 * then rebuild the list for one class. `initWithSubList` rebuilds it from a given list instead,
 * hiding booked entries and optionally keeping one rarity. Each rebuild clears the old rows, sizes
 * the content to fit and enables the tweener.
 */
using MaterialUI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;

public class MyHeroesListScript : MonoBehaviour
{
    public Tweener tweener;

    public TextMeshProUGUI title;

    public GameObject content;
    public GameObject prefab;
    public GameObject vertSpacePrefab;
    /// <summary>
    /// Set only by `init`; a class whose name matches none of the four strings leaves its field
    /// unassigned.
    /// </summary>
    private HeroClass soldier;
    private HeroClass outlander;
    private HeroClass ninja;
    private HeroClass constructor;

    public void showSoldiers()
    {
        initList(soldier);
    }

    public void showNinjas()
    {
        initList(ninja);
    }

    public void showOutlanders()
    {
        initList(outlander);
    }

    public void showConstructors()
    {
        initList(constructor);
    }

    /// <summary>
    /// Names are matched exactly and case-sensitively; if two entries share a name, the later one
    /// wins.
    /// </summary>
    internal void init(List<HeroClass> heroes)
    {
        foreach (HeroClass hc in heroes)
        {
            if (hc.name.Equals("Soldier")) { soldier = hc; }
            if (hc.name.Equals("Outlander")) { outlander = hc; }
            if (hc.name.Equals("Ninja")) { ninja = hc; }
            if (hc.name.Equals("Constructor")) { constructor = hc; }
        }
    }

    public void initList(HeroClass hc)
    {
        List<HeroSubClass> list = hc.subClasses;
        // Pluralizes by appending "s", so "Ninja" gives "My Ninjas".
        title.SetText("My " + hc.name+"s");
        generateSubPrefabs(list, false, -1);
    }

    public void initWithSubList(List<HeroSubClass> subs, string titleStr, int rarityFilter)
    {
        if (subs.Count == 0)
        {
            ToastManager.Show("Nothing to show",null);
            return;
        }
        title.SetText(titleStr);
        generateSubPrefabs(subs, true, rarityFilter);
    }

    /// <summary>
    /// A `rarityFilter` of -1 keeps every rarity; any value above -1 keeps only rows whose rarity
    /// equals it.
    /// </summary>
    private void generateSubPrefabs(List<HeroSubClass> subs, bool excludeBooked, int rarityFilter)
    {
        clearContent();
        int count = 0;
        int verts = 0;
        for (int i=0;i<subs.Count;i++)
        {
            HeroSubClass hsc = subs[i];
            foreach(int rar in hsc.rarities)
            {
                if(rarityFilter>-1 && rar!=rarityFilter)
                {
                    continue;
                }
                if (excludeBooked)
                {
                    // An entry counts as booked only when its stored int is exactly 1; a missing
                    // key reads as 0.
                    bool booked = PlayerPrefs.GetInt(hsc.getBookedKey(rar), 0) == 1;
                    if (booked)
                    {
                        continue;
                    }
                }
                GameObject go = Instantiate(prefab);
                count++;
                go.GetComponent<MyHeroRarityScript>().init(hsc,rar);

                go.transform.SetParent(content.transform,false);
            }
            // One spacer follows each sub class, even if all its rarities were filtered out, and
            // each adds 20 to the height.
            GameObject vert_go = Instantiate(vertSpacePrefab);
            vert_go.transform.SetParent(content.transform, false);
            verts += 20;
        }
        int fixedSize = 180;
        // Height is 20 per sub class plus 180 per row; for example, 2 sub classes with 3 rows give
        // 40 + 540 = 580.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0,verts + fixedSize*count);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        tweener.enabled = true;
    }

    private void clearContent()
    {
        // Walks backwards so that removing a child does not shift the indices still to visit.
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }
}
