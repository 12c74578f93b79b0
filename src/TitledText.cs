/// <summary>
/// Simple serializable pairing of a title and a text, with no behavior.
/// </summary>
[System.Serializable]
public class TitledText {
	public string title;
	public string text;
}
