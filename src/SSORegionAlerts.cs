using System.Collections.Generic;


/// <summary>
/// One region's alerts split into six category lists: three elemental zones, storm, general and
/// mega alert. The field names, including the elememental spelling, act as serialized keys and must
/// stay as written.
/// </summary>
[System.Serializable]
public class SSORegionAlerts {
	public List<SSOAlert> elememental_zone_fire_category;
	public List<SSOAlert> elememental_zone_nature_category;
	public List<SSOAlert> elememental_zone_water_category;
	public List<SSOAlert> storm;
	public List<SSOAlert> general;
	public List<SSOAlert> mega_alert_category;
}
