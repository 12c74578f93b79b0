/// <summary>
/// Serializable record of one reward string, its type and a level number.
/// </summary>
[System.Serializable]
public class CBReward
{
    public string reward;
    public string rewardType;
    public int level;
}
