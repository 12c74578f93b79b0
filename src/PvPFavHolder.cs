using System.Collections.Generic;

/// <summary>
/// Plain holder so JsonUtility can write the favorites list; it cannot serialize a bare List.
/// </summary>
[System.Serializable]
public class PvPFavHolder {
	// We need this for json conversion
	public List<string> favorites;

	// For proper undertanding in code
	public PvPFavHolder (List<string> favs) {
		this.favorites = favs;
	}
}	
