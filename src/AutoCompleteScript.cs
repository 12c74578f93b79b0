using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// A search field that lists the known names containing the typed text as suggestion rows; picking
/// one tells the listener, puts the name in the field and clears the suggestions.
/// </summary>
public class AutoCompleteScript : MonoBehaviour
{
    public TMP_InputField input;
    public GameObject content;
    public GameObject prefab;

    private List<string> items = new List<string>();
    private AutoCompleteInterface listener;
    private string id;
    private bool selecting;

    public void SetItems(List<string> items, AutoCompleteInterface listener, string id)
    {
        this.items = items;
        this.listener = listener;
        this.id = id;
    }

    /// <summary>
    /// Called by the input field on every edit. Matching ignores case; an empty field shows no
    /// suggestions.
    /// </summary>
    public void textChanged()
    {
        if (selecting)
        {
            return;
        }
        clearContent();
        string typed = input.text.Trim().ToLower();
        if (typed.Length == 0)
        {
            return;
        }
        foreach (string item in items)
        {
            if (item.ToLower().Contains(typed))
            {
                GameObject row = Instantiate(prefab);
                row.GetComponent<AutoCompletePrefabScript>().init(item, this);
                row.transform.SetParent(content.transform, false);
            }
        }
    }

    public void ItemSelected(string item)
    {
        listener.ItemSelected(item, id);
        // The field change this causes must not list the suggestions again.
        selecting = true;
        input.text = item;
        selecting = false;
        clearContent();
    }

    private void clearContent()
    {
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }
}
