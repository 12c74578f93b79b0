/*
 * Serializable defender group: an image name, a category and the rarities it comes in.
 */
using System.Collections.Generic;

[System.Serializable]
public class DefenderGroup
{
    public string img;
    public string category;
    public List<int> rarities;
}
