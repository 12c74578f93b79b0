/*
 * Stats for one rarity version of a trap, together with its ingredient list.
 */
using System.Collections.Generic;

[System.Serializable]
public class TrapVersion {
	public string rarity;
	public int damage, delay, knockback, critchance, durability, impact;
	public double reload, stun, critdamage;
	public List<Ingredient> ingredients;
}
