/*
 * Current and next quest names, which start empty until set, plus the progress record.
 */
using System;

[Serializable]
public class SSOPvEQuests
{
    public string current = string.Empty;
    public string next = string.Empty;
    public SSOPvEQuestProgress progress;
}
