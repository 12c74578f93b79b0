/*
 * Rebuilds a scrolling list of hero subclass cards. Each call clears the old cards, sets the
 * title, and instantiates and initialises one card per subclass. It then sizes the content from
 * the prefab height and the count, scrolls back to the top and plays the tween.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SubClassListScript : MonoBehaviour {

    public GameObject content;
    public GameObject prefab;
    public GameObject smallPrefab;
    public TextMeshProUGUI title;
    public WhiteCat.Tween.Tweener tweener;

    public void initList(List<HeroSubClass> subs, string titleText)
    {
        clearContent();
        title.SetText(titleText);
        bool small = false;
        GameObject pref = (small ? smallPrefab : prefab);
        for (int i = 0; i < subs.Count; i++)
        {
            HeroSubClass sub = subs[i];
            GameObject heroObj = Instantiate(pref);
            heroObj.GetComponent<HeroSubClassInfoScript>().init(sub);
            heroObj.transform.SetParent(content.transform, false);
        }

        float sizeHeight = SizeHelper.CalculateHeight(pref.GetComponent<RectTransform>(), subs.Count, content.GetComponent<VerticalLayoutGroup>());
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, sizeHeight);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        tweener.enabled = true;
    }

    private void clearContent()
    {
        // Runs backwards with DestroyImmediate so that removing a child never shifts the index of
        // one not yet visited.
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }
}
