/*
 * Mega alert record that keeps mission rewards and alert rewards in separate fields.
 */
using System;

[Serializable]
public class SSOMegaAlert : IComparable<SSOMegaAlert> {
	public string name;
	public string missionRewards;
	public string alertRewards;
	public int power_level;
	public string expires_at;

	/// <summary>
	/// Orders ascending by power_level alone, so sorting puts the weakest first, and ties have no
	/// defined order.
	/// </summary>
	public int CompareTo(SSOMegaAlert other) {
		return this.power_level.CompareTo (other.power_level);
	}
}
