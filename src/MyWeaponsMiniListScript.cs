/*
 * Shows a given list of weapons, one book entry per weapon, skipping unique weapons, under a
 * title. It sizes the content to the entry count and plays the tweener.
 */
using MaterialUI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using WhiteCat.Tween;

public class MyWeaponsMiniListScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public GameObject contentMyWeps;
    public GameObject weaponBookPrefab;
    public Tweener tweener;

    private void clearMyWeps()
    {
        for (int i = contentMyWeps.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(contentMyWeps.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// An empty list shows a toast and leaves the current title and entries unchanged.
    /// </summary>
    internal void initWithSubList(List<BaseWeapon> weapons, string titleStr)
    {
        if (weapons.Count == 0)
        {
            ToastManager.Show("Nothing to show", null);
            return;
        }
        title.SetText(titleStr);
        clearMyWeps();
        int weaponCount = 0;
        foreach(BaseWeapon bw in weapons)
        {
            // Unique weapons get no entry and do not count toward the height.
            if(bw.unique)
            {
                continue;
            }
            GameObject go = Instantiate(weaponBookPrefab);
            go.GetComponent<WeaponBookScript>().init(bw);
            go.transform.SetParent(contentMyWeps.transform, false);
            weaponCount++;
        }
        // Height is a 110 base plus 140 per entry; for example, 3 entries give 530.
        contentMyWeps.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 110 + 140 * weaponCount);
        contentMyWeps.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        tweener.enabled = true;
    }
}
