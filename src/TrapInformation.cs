/*
 * Trap description holding per-rarity versions, with builders for per-rarity status keys.
 */
using System.Collections.Generic;

[System.Serializable]
public class TrapInformation {
	public string title, description;
	public string img;
	public List<TrapVersion> versions;

	/// <summary>
	/// Example: title X with rarity 3 gives X_R-3_OWNED, and the booked key differs only in its
	/// suffix.
	/// </summary>
	public string getOwnedKey(int rarity)
	{
		return this.title + "_R-" + rarity + "_OWNED";
	}

	public string getBookedKey(int rarity)
	{
		return this.title + "_R-" + rarity + "_BOOKED";
	}
}
