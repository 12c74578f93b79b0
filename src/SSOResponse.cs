/// <summary>
/// Top-level response combining the llama offer, regional alerts and group missions.
/// </summary>
[System.Serializable]
public class SSOResponse 
{
	public SSOLlama llama;

	public SSOAlerts alerts;

	public SSOGroupMissions group_missions;
}
