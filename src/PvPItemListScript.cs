/*
 * Shows one PvP item at a time, with the neighbouring items as previous and next previews.
 * `initList` stores the ordered items. The first `loadAndShow` hands them to the picker dialog and
 * shows the first item. `load` shows any item, with its previews and a text panel sized to the
 * description, and `prevItem` and `nextItem` step through the list using the stored index.
 */
using MaterialUI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;

public class PvPItemListScript : MonoBehaviour
{
    private bool loaded;

    public TextMeshProUGUI title;
    public TextMeshProUGUI description;
    public RectTransform textPanelRect;
    public Tweener tweener;
    public Image itemImage, itemImageBG,
        itemImagePrev, itemImageBGPrev,
        itemImageNext, itemImageBGNext;
    public PvPPickItemDialogScript imgPicker;

    List<PvPItem> itemTypes;
    /// <summary>
    /// Position of the item now shown, found by `getIndex` each time `load` runs.
    /// </summary>
    private int itemIndex;

    public void loadAndShow()
    {
        if (loaded)
        {
            tweener.enabled = true;
            return;
        }
        initImgSelector();
        loaded = true;
        tweener.enabled = true;
    }

    /// <summary>
    /// Reads `itemTypes[0]`, so the list from `initList` must hold at least one item.
    /// </summary>
    private void initImgSelector()
    {
        imgPicker.init(itemTypes,this);
        load(itemTypes[0]);
    }

    internal void initList(List<PvPItem> itemTypes)
    {
        this.itemTypes = itemTypes;
    }

    /// <summary>
    /// Matches with `Equals`; an item that is not found falls back to index 0.
    /// </summary>
    private int getIndex(PvPItem pvpItem)
    {
        for(int i=0;i<itemTypes.Count;i++)
        {
            if(itemTypes[i].Equals(pvpItem))
            {
                return i;
            }
        }
        return 0;
    }

    public void load(PvPItem pvpItem)
    {
        itemImage.sprite = SpriteResolver.GetBRItem(pvpItem.img);
        itemImageBG.sprite = SpriteResolver.GetRarityCard(pvpItem.rarity);

        itemIndex = getIndex(pvpItem);
        // The preview's parent panel is hidden at either end. With a single item, both the
        // previous and next panels are hidden.
        if (itemIndex==0)
        {
            itemImagePrev.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            itemImagePrev.sprite = SpriteResolver.GetBRItem(itemTypes[itemIndex-1].img);
            itemImageBGPrev.sprite = SpriteResolver.GetRarityCard(itemTypes[itemIndex - 1].rarity);
            itemImagePrev.transform.parent.gameObject.SetActive(true);
        }

        if (itemIndex==itemTypes.Count-1)
        {
            itemImageNext.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            itemImageNext.sprite = SpriteResolver.GetBRItem(itemTypes[itemIndex + 1].img);
            itemImageBGNext.sprite = SpriteResolver.GetRarityCard(itemTypes[itemIndex + 1].rarity);
            itemImageNext.transform.parent.gameObject.SetActive(true);
        }

        title.SetText(pvpItem.name);
        description.SetText(pvpItem.description);
        // Width stays fixed at 1050; only the height follows the text.
        textPanelRect.sizeDelta = new Vector2(1050, getHeightForText(pvpItem.description)); 
        // Forces the parent layout to recompute now, so it uses the new panel height this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(textPanelRect.transform.parent.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Steps by the stored index; the previous panel is hidden at index 0.
    /// </summary>
    public void prevItem()
    {
        load(itemTypes[itemIndex-1]);
    }

    public void nextItem()
    {
        load(itemTypes[itemIndex + 1]);
    }

    /// <summary>
    /// Estimates one row per 60 characters or per newline-separated line, whichever is larger, at
    /// 90 each with a floor of 180. For example, 250 characters on one line give 4 rows, so 360.
    /// </summary>
    private int getHeightForText(string infoText)
    {
        int estRows = infoText.Length / 60;
        string[] lines = infoText.Split('\n');
        Debug.Log("R: "+lines.Length + " ER:"+estRows);
        return System.Math.Max(90 * System.Math.Max(estRows,lines.Length), 180);
    }
}
