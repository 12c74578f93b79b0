/*
 * Serializable shapes for season challenge data: BPData holds a season's sections, each with a
 * name, guide, reward and list of challenges, while BPSectionStats carries per-section done and
 * total counts for challenges and rewards.
 */
using System.Collections.Generic;

[System.Serializable]
public class BPChallenge
{
    public string description;
    public string reward;
}

[System.Serializable]
public class BPData
{
    public int season;
    public List<BPSection> sections;
}

[System.Serializable]
public class BPSection
{
    public string name;
    public string guide;
    public string reward;
    public List<BPChallenge> challenges;
}

[System.Serializable]
public class BPSectionStats
{
    public int countDone;
    public int totalCount;
    public int countRewards;
    public int totalRewards;
}
