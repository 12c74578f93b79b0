/*
 * A picker dialog that lays out item images in rows of five and reports the chosen item back to a
 * PvPItemListScript. init builds the grid and stores the list script. Each image prefab calls
 * itemChosen, which loads the item into the list and enables the tween to close the dialog. show
 * only starts the tween.
 */
using IngameDebugConsole;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PvPPickItemDialogScript : MonoBehaviour
{
    public GameObject pvpImgPrefab, pvpImgRowPrefab;
    public GameObject content;
    public WhiteCat.Tween.Tweener tweener;

    private PvPItemListScript itemScript;

    public void show()
    {
        tweener.enabled = true;
    }

    public void init(List<PvPItem> itemTypes, PvPItemListScript itemScript)
    {
        this.itemScript = itemScript;
        // Each row is 210 high, and the first row is counted up front. Example: 7 items start a
        // second row after the fifth, giving 420. Exactly 5 items also start an empty second row,
        // which is counted too, so they also give 420.
        int height = 210;
        int iter = 0;
        GameObject currentRow = Instantiate(pvpImgRowPrefab);
        currentRow.transform.SetParent(content.transform, false);
        foreach (PvPItem item in itemTypes)
        {
            GameObject go = Instantiate(pvpImgPrefab);
            go.GetComponent<PvPImgWepPrefabScript>().init(item, this);
            go.transform.SetParent(currentRow.transform, false);
            iter++;
            if(iter == 5)
            {
                iter = 0;
                currentRow = Instantiate(pvpImgRowPrefab);
                currentRow.transform.SetParent(content.transform, false);
                height += 210;
            }
        }
        // An x of 0 makes the width equal to the anchor span; only the height follows the row
        // count.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);
    }

    internal void itemChosen(PvPItem pvpItem)
    {
        itemScript.load(pvpItem);
        tweener.enabled = true;
    }
}
