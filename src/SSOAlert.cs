using System;

/// <summary>
/// Alerts sort by power level only, lowest first.
/// </summary>
[System.Serializable]
public class SSOAlert : IComparable<SSOAlert> {
	public string name;
	public string rewards;
	public int power_level;
	/// <summary>
	/// Kept as a string; matching below ignores it.
	/// </summary>
	public string expires_at;

	public int CompareTo(SSOAlert other) {
		return this.power_level.CompareTo (other.power_level);
	}

	// Matches meaning they are the exact same alert
	// NOTE: We don't care about the timer, because we don't need it for matching they are
	internal bool matches(SSOAlert mega) {
		if (!this.name.Equals (mega.name))
			return false;
		
		if (!this.power_level.Equals (mega.power_level))
			return false;

		return true;
	}
}
