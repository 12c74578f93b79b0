/*
 * Splits PvP sales into a daily list and a weekly list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SSOPvPSales
{
    public List<SSOPvPSale> daily;
    public List<SSOPvPSale> weekly;
}
