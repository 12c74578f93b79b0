/// <summary>
/// Top-level PvP response wrapping the daily and weekly sales.
/// </summary>
[System.Serializable]
public class SSOResponsePvP
{
    public SSOPvPSales pvp_sales;
}
