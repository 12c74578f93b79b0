using UnityEngine;
using UnityEngine.UI;

class SizeHelper
{
    public static float CalculateHeight(GameObject child, int childCount, GameObject contentGroup, float endPadding = 100)
    {
        return CalculateHeight(child.GetComponent<RectTransform>(), childCount, contentGroup.GetComponent<VerticalLayoutGroup>(), endPadding);
    }

    public static float CalculateHeight(GameObject child, int childCount, VerticalLayoutGroup contentGroup, float endPadding = 100)
    {
        return CalculateHeight(child.GetComponent<RectTransform>(), childCount, contentGroup, endPadding);
    }

    /// <summary>
    /// Assumes every child has this child's height. With 5 children of 80, vertical padding 20,
    /// spacing 10 and endPadding 100, the result is 400 + 20 + 50 + 100 = 570.
    /// </summary>
    public static float CalculateHeight(RectTransform child, int childCount, VerticalLayoutGroup contentGroup, float endPadding = 100)
    {
        float height = 0;

        //Add heights of children
        height += child.sizeDelta.y * childCount;

        //Add Spacing (top and bottom)
        height += contentGroup.padding.vertical;

        //Add every spacing between children
        height += contentGroup.spacing * childCount; //Should be childCount - 1, but by adding 1 more we get a bit of extra padding at bottom

        //Add enough for the progress bar etc
        height += endPadding;

        return height;
    }

    public static void AdjustHeight(GameObject contentGroup)
    {
        AdjustHeight(contentGroup.GetComponent<VerticalLayoutGroup>());
    }

    //Fits the height of the content group to the heights of its active children
    public static void AdjustHeight(VerticalLayoutGroup contentGroup)
    {
        int childCount = contentGroup.transform.childCount;
        float height = 0;

        //Add Spacing (top and bottom)
        height += contentGroup.padding.vertical;

        for (int i = 0; i < childCount; i++)
        {
            Transform child = contentGroup.transform.GetChild(i);

            if (child.gameObject.activeSelf)
            {
                //Add the spacing of every active child
                height += contentGroup.spacing;
                height += child.GetComponent<RectTransform>().sizeDelta.y;
            }
        }

        //Apply the new height
        RectTransform rect = contentGroup.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
    }
}
