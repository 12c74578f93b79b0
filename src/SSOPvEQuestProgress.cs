/*
 * Quest progress per region and in total, each kept as text.
 */
using System;

[Serializable]
public class SSOPvEQuestProgress
{
    public string total;
    public string stonewood;
    public string plankerton;
    public string canny;
    public string twine;
}
