/*
 * Builds one titled group of weapon rows. Each init overload creates a WeaponBookScript prefab per
 * weapon under basePanel, then resizes basePanel's parent and returns the new height so that a
 * caller can lay out the groups. The three overloads differ only in where the title and the weapon
 * list come from.
 */
using TMPro;
using UnityEngine;

public class WeaponGroupScript : MonoBehaviour
{
    public TextMeshProUGUI groupTitle;
    public GameObject basePanel;
    public GameObject weaponBookPrefab;

    /// <summary>
    /// Height reserved for the group title; each weapon row adds 120 more.
    /// </summary>
    private int baseSize = 120;

    private void Start()
    {
    }

    internal int init(RangedWeaponType rtype)
    {
        groupTitle.SetText(rtype.name);
        int weaponCount = 0;

        foreach (RangedWeapon w in rtype.weapons)
        {
            GameObject gObj = Instantiate(weaponBookPrefab);
            gObj.GetComponent<WeaponBookScript>().init(w);
            // Passing false keeps the prefab's local layout values under the new parent instead of
            // preserving its world position.
            gObj.transform.SetParent(basePanel.transform, false);

            weaponCount++;
        }

        // Worked example: five weapons give 120 + 5 × 120 = 720, and an empty group still takes
        // 120; the width is fixed at 1050.
        int adjSize = baseSize + (120 * weaponCount);
        basePanel.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1050, adjSize);

        return adjSize;
    }

    internal int init(MeleeWeaponType mtype)
    {
        groupTitle.SetText(mtype.name);
        int weaponCount = 0;

        foreach (MeleeWeapon w in mtype.weapons)
        {
            GameObject gObj = Instantiate(weaponBookPrefab);
            gObj.GetComponent<WeaponBookScript>().init(w);
            gObj.transform.SetParent(basePanel.transform, false);

            weaponCount++;
        }

        int adjSize = baseSize + (120 * weaponCount);
        basePanel.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1050, adjSize);

        return adjSize;
    }

    internal int init(string title, System.Collections.Generic.List<BaseWeapon> weapons)
    {
        groupTitle.SetText(title);
        int weaponCount = 0;

        foreach (BaseWeapon w in weapons)
        {
            GameObject gObj = Instantiate(weaponBookPrefab);
            gObj.GetComponent<WeaponBookScript>().init(w);
            gObj.transform.SetParent(basePanel.transform, false);

            weaponCount++;
        }

        int adjSize = baseSize + (120 * weaponCount);
        basePanel.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1050, adjSize);

        return adjSize;
    }
}
