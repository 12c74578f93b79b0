/*
 * Serializable shapes for cosmetics data. CosmeticsData pairs a version and update stamp with
 * upcoming items and a list of CosmeticsResponse entries, each carrying id, name, price, rarity,
 * type and a CosmeticsImages set of image strings. CosmeticsVersion holds just the version and
 * update stamp.
 */
using System.Collections.Generic;

[System.Serializable]
public class CosmeticsData
{
    public int version;
    public string updated;
    public List<CosmeticUpcoming> upcoming;
    public List<CosmeticsResponse> cosmetics;
}

[System.Serializable]
public class CosmeticsImages
{
    public string icon;
    public string png;
    public string gallery;
    public string featured;
}

[System.Serializable]
public class CosmeticsResponse
{
    public string id;
    public string name;
    public string price;
    public string priceIcon;
    public string rarity;
    public string type;
    public CosmeticsImages images;
}

[System.Serializable]
public class CosmeticsVersion
{
    public int version;
    public string updated;
}

[System.Serializable]
public class CosmeticUpcoming
{
    public string name;
    public string imgUrl;
    public string rarity;
}
