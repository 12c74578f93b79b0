/// <summary>
/// Filled by JsonUtility; field names must match the JSON keys exactly.
/// </summary>
[System.Serializable]
public class PvPItem {
	public string name;
	public string rarity;
	public string img;
	public string description;
}
