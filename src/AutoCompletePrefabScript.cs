using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One autocomplete suggestion row that passes its text back to the parent when tapped.
/// </summary>
public class AutoCompletePrefabScript : MonoBehaviour {

    public TextMeshProUGUI text;
    AutoCompleteScript parent;
    string t;

    public void init(string text, AutoCompleteScript parent)
    {
        t = text;
        this.text.SetText(t);
        this.parent = parent;
    }

    public void clicked()
    {
        parent.ItemSelected(t);
    }
}
