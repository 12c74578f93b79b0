/*
 * Lists group-mission alerts per region as flat lists, not split by category like SSORegionAlerts.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SSOGroupMissions {
	public List<SSOAlert> Stonewood;
	public List<SSOAlert> Plankerton;
	public List<SSOAlert> CannyValley;
	public List<SSOAlert> TwinePeaks;
}
