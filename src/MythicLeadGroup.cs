/*
 * Serializable group of lead survivors sharing an image and a category.
 */
using System.Collections.Generic;

[System.Serializable]
public class MythicLeadGroup
{
    public string img;
    public string category;
    public List<MythicLead> leaders;
}
