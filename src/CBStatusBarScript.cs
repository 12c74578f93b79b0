/*
 * Rebuilds a row of status items for one hero: loadValues clears content, then creates one prefab
 * per entry in hero.rarities, initializes it with the hero and that rarity, and parents it under
 * content while keeping its local layout.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CBStatusBarScript : MonoBehaviour
{
    public GameObject cbItemPrefab;
    public GameObject content;

    public void loadValues(HeroSubClass hero)
    {
        clearContent();

        foreach(int rarity in hero.rarities)
        {
            GameObject itemObject = Instantiate(cbItemPrefab);
            itemObject.GetComponent<CBStatusItemScript>().init(hero, rarity);

            //Place item in content
            itemObject.transform.SetParent(content.transform, false);
        }
    }

    private void clearContent()
    {
        //Clear Content before settings new stuff up
        for(int i = (content.transform.childCount - 1); i >= 0; i--)
        {
            // Walking children from last to first keeps the indices valid while DestroyImmediate
            // removes each one at once.
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }


}
