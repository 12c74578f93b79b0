using UnityEngine;

/// <summary>
/// Done marks of battle pass challenges, kept in PlayerPrefs per season, section and challenge
/// index, e.g. BP_S5_Week 1_2_DONE.
/// </summary>
public class BPCheckUtil
{
    private static string getKey(int season, string section, int index)
    {
        return "BP_S" + season + "_" + section + "_" + index + "_DONE";
    }

    public static bool IsDone(int season, string section, int index)
    {
        return PlayerPrefs.GetInt(getKey(season, section, index), 0) == 1;
    }

    public static void SetDone(int season, string section, int index, bool done)
    {
        PlayerPrefs.SetInt(getKey(season, section, index), done ? 1 : 0);
    }
}
