/*
 * Shows one autocomplete suggestion: init stores its text and owner, and a click passes that same
 * text to the owner's ItemSelected.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AutoCompletePrefabScript : MonoBehaviour {

    public TextMeshProUGUI text;
    AutoCompleteScript parent;
    string suggestion;

    public void init(string text, AutoCompleteScript parent)
    {
        suggestion = text;
        this.text.SetText(suggestion);
        this.parent = parent;
    }

    public void clicked()
    {
        parent.ItemSelected(suggestion);
    }
}
