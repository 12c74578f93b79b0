/*
 * Serializable shop reply: a status code and a ShopData holding a date plus featured and daily
 * cosmetics lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class ShopData
{
    public string date;
    public List<CosmeticsResponse> featured;
    public List<CosmeticsResponse> daily;
}

[System.Serializable]
public class ShopResponse
{
    public int status;
    public ShopData data;
}
