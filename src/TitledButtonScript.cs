/*
 * A list button that shows its entry's title and, when tapped, asks the owning list to load the
 * entry at its index.
 */
using TMPro;
using UnityEngine;

public class TitledButtonScript : MonoBehaviour {
    public TextMeshProUGUI title;

    private TitledTextListScript titledTextListScript;
    private int index;

    /// <summary>
    /// init must run first, or the list reference is null.
    /// </summary>
    public void clicked() {
        titledTextListScript.load(index);
    }

    internal void init(TitledText text, int i, TitledTextListScript titledTextListScript) {
        this.titledTextListScript = titledTextListScript;
        index = i;
        title.SetText(text.title);
    }
}
