/// <summary>
/// Holds one SSORegionAlerts set for each of four named regions.
/// </summary>
[System.Serializable]
public class SSOAlerts {
	public SSORegionAlerts Stonewood;
	public SSORegionAlerts Plankerton;
	public SSORegionAlerts CannyValley;
	public SSORegionAlerts TwinePeaks;
}
