using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pooled list: a fixed number of rows under content is made once and rebound to the items in
/// view as the list scrolls, so long lists cost only poolSize rows.
/// </summary>
public class ListManagerDynamic : MonoBehaviour
{
    public GameObject content;
    public GameObject prefab;
    public int poolSize = 10;

    private List<GameObject> pool = new List<GameObject>();
    private ListUserInterface user;
    private int count;
    private int firstIndex;

    public void Init(ListUserInterface user, int count)
    {
        this.user = user;
        this.count = count;
        while (pool.Count < poolSize)
        {
            GameObject row = Instantiate(prefab);
            row.transform.SetParent(content.transform, false);
            row.SetActive(false);
            pool.Add(row);
        }
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, rowHeight() * count);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        bind(0);
    }

    /// <summary>
    /// normPos is the scroll position, 1 at the top and 0 at the bottom; the rows are rebound only
    /// when the first item in view changes.
    /// </summary>
    public void ReorderItemsByPos(float normPos)
    {
        int first = (int)((1 - normPos) * Mathf.Max(0, count - pool.Count));
        if (first != firstIndex)
        {
            bind(first);
        }
    }

    private void bind(int first)
    {
        firstIndex = first;
        for (int i = 0; i < pool.Count; i++)
        {
            int index = first + i;
            GameObject row = pool[i];
            if (index < count)
            {
                // updatePrefab activates the row it fills.
                user.updatePrefab(index, row);
                row.transform.localPosition = new Vector3(0, -index * rowHeight(), 0);
            }
            else
            {
                row.SetActive(false);
            }
        }
    }

    private float rowHeight()
    {
        return prefab.GetComponent<RectTransform>().sizeDelta.y;
    }
}
