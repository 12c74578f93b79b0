/// <summary>
/// Serializable record pairing a reward string with its day number.
/// </summary>
[System.Serializable]
public class DailyReward
{
    public string reward;
    public int day;
}
