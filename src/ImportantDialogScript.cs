using TMPro;
using UnityEngine;
using WhiteCat.Tween;

public class ImportantDialogScript : MonoBehaviour {
    public Tweener tweener;
    public TextMeshProUGUI title;
    public TextMeshProUGUI text;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Each call overwrites the previous title and text, so only the latest dialog's content is
    /// kept.
    /// </summary>
    public void showDialog(string title, string text) {
        this.title.SetText(title);
        this.text.SetText(text);
        tweener.enabled = true;
    }
}
