/*
 * One PvP store sale, with price, limit, expiry and path kept as strings.
 */
using System;

[Serializable]
public class SSOPvPSale
{
    public string title;
    public string final_price;
    public string daily_limit;
    public string expires_at;
    public string path;
}
