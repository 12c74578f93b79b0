using UnityEngine;

/// <summary>
/// A plain list: one row per item under content, all bound at once. The caller clears the old
/// rows before Init.
/// </summary>
public class ListManager : MonoBehaviour
{
    public GameObject content;
    public GameObject prefab;

    private int count;

    public void Init(ListUserInterface user, int count)
    {
        this.count = count;
        for (int i = 0; i < count; i++)
        {
            GameObject row = Instantiate(prefab);
            row.transform.SetParent(content.transform, false);
            user.updatePrefab(i, row);
        }
        float rowHeight = prefab.GetComponent<RectTransform>().sizeDelta.y;
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, rowHeight * count);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Every row exists already, so a scroll only moves the content: normPos 1 is the top, 0 the
    /// bottom.
    /// </summary>
    public void ReorderItemsByPos(float normPos)
    {
        float rowHeight = prefab.GetComponent<RectTransform>().sizeDelta.y;
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, (1 - normPos) * rowHeight * count);
    }
}
