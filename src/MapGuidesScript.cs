using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button per map guide; a tap opens the guide's image.
/// </summary>
public class MapGuidesScript : MonoBehaviour
{
    public GameObject content;
    public GameObject buttonPrefab;
    public FullImageScript imageScript;

    private List<MapGuide> guides = new List<MapGuide>();

    /// <summary>
    /// Called again after a guides update, so the old buttons are removed first.
    /// </summary>
    public void SetData(List<MapGuide> guides)
    {
        this.guides = guides;
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < guides.Count; i++)
        {
            int index = i;
            GameObject button = Instantiate(buttonPrefab);
            button.GetComponentInChildren<TextMeshProUGUI>().SetText(guides[i].name);
            button.GetComponent<Button>().onClick.AddListener(() => openGuide(index));
            button.transform.SetParent(content.transform, false);
        }
    }

    public void openGuide(int index)
    {
        imageScript.loadImage(guides[index].name, guides[index].url);
    }
}
