/*
 * Describes a resource: its name, rarity and image, plus lists of uses, sources and tiers.
 */
using System.Collections.Generic;

[System.Serializable]
public class Resource {
	public string name, rarity, img;
	public List<string> uses, sources, tiers;
}
