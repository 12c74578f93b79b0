/*
 * Builds a picker grid of every weapon in all weapon types, five per row, and passes the chosen
 * weapon back to the weapon list. show records which of the two weapon slots is being picked, so
 * it must be called before a choice arrives in weaponChosen.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvPPickWeaponDialogScript : MonoBehaviour
{

    public GameObject pvpImgPrefab;
    public GameObject pvpImgRowPrefab;
    public GameObject content;
    public WhiteCat.Tween.Tweener tweener;

    private bool isWeapon1;
    private PvPWeaponListScript pvpScript;

    public void show(bool isWeapon1)
    {
        this.isWeapon1 = isWeapon1;
        tweener.enabled = true;
    }

    public void init(List<PvPWeaponType> weaponTypes, PvPWeaponListScript pvpScript)
    {
        this.pvpScript = pvpScript;
        // Each row is 210 high, and the first row exists before any weapon is placed. For example,
        // 12 weapons fill rows of 5, 5 and 2, giving a height of 630.
        int totalHeight = 210;
        int colCount = 0;
        GameObject currentRow = Instantiate(pvpImgRowPrefab);
        currentRow.transform.SetParent(content.transform, false);
        foreach( PvPWeaponType wepType in weaponTypes)
        {
            foreach( PvPWeapon wep in wepType.weapons)
            {
                GameObject wepPrefab = Instantiate(pvpImgPrefab);
                wepPrefab.GetComponent<PvPImgWepPrefabScript>().init(wep, this);
                wepPrefab.transform.SetParent(currentRow.transform, false);

                colCount++;
                if( colCount == 5)
                {
                    colCount = 0;
                    currentRow = Instantiate(pvpImgRowPrefab);
                    currentRow.transform.SetParent(content.transform, false);
                    totalHeight += 210;
                }
            }
        }
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, totalHeight);
    }

    internal void weaponChosen(PvPWeapon pvpWeapon)
    {
        pvpScript.weaponPicked(isWeapon1, pvpWeapon);
        tweener.enabled = true;
    }
}
