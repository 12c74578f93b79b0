/// <summary>
/// Serializable lead survivor record: a name and a personality string.
/// </summary>
[System.Serializable]
public class MythicLead
{
    public string name;
    public string personality;
}
