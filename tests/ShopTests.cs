/*
 * Checks the shop and list screens in HostRun: the item shop with its sale groups, and the fall
 * back to a second sales feed. It also covers cosmetics by type and rarity, the pooled list
 * variant, and PvP weapon comparison and item browsing. Sale expiries are rewritten to a time
 * relative to now so the countdown text is predictable. The shop feed is replaced to force the
 * fall back. Rows are matched by their printed path, where an unsuffixed name is the first sibling
 * and #n picks a later one.
 */
using static HostRun;
using System.IO;
using Xunit;

/// <summary>Jobs 31 to 34: the item shop, cosmetics, PvP weapons and PvP items.</summary>
public class ShopTests
{
    /// <summary>The sales feed with every expiry 27.5 hours from now.</summary>
    static void ServeSalesExpiringInADayAndMore(HostRun host)
    {
        var api = "api.stormshield.one/v2/api.json";
        // The placeholder date becomes local now plus 27.5 hours, in the feed's own format. Tests
        // then expect "27 hours, " and leave the minutes unchecked, since they can shift during
        // the run.
        host.Serve(api, File.ReadAllText(Path.Combine(host.WebDir, api)).Replace("2099-01-01T12:00:00", System.DateTime.Now.AddHours(27.5).ToString("yyyy-MM-ddTHH:mm:ss")));
    }

    [Fact]
    public void ShopShowsTheGroupsAndATileOpensTheGalleryImageToShare()
    {
        using var host = new HostRun();
        ServeSalesExpiringInADayAndMore(host);
        // Clicking the first tile opens its gallery image, and Share sends a link carrying that
        // item's code.
        var output = host.Run("call SSOPvPSalesScript.show", "call PvPSalePrefabScript#0.clicked", "call QuickImageDialogScript.Share");
        Assert.Contains("+ Canvas/Shop/logText \"Found 4 items for sale.\"", output);
        Assert.Contains("expires \"Expires in 27 hours, ", output);
        Assert.Contains("+ Canvas/Shop/content/SaleGroup#1/content/SaleTile#1/title \"Happy Hop\"", output);
        Assert.Contains("+ Canvas/Shop/content/SaleGroup/content/SaleTile/skinImg img:sprite 256x256", output);
        Assert.Contains("+ Canvas/QuickImage/image img:sprite 1024x512", output);
        Assert.Contains("> Share: Check out this Fortnite Cosmetic! http://www.sharing-host.example/sharing?code=1-0-0000000000000000000000a1", output);
    }

    [Fact]
    public void WhenTheShopFeedFailsTheSalesFeedIsUsedWithItsImages()
    {
        using var host = new HostRun();
        ServeSalesExpiringInADayAndMore(host);
        var shop = File.ReadAllText(Path.Combine(host.WebDir, "fnbr.co/api/shop"));
        // A body with status 503 makes the shop feed count as failed. The sales feed then fills
        // the list, with its own 300x300 images.
        host.Serve("fnbr.co/api/shop", "{\"status\":503}");
        var output = host.Run("call SSOPvPSalesScript.show", "show SSOPvPSalesScript");
        Assert.Contains("logText \"Found 2 items for sale.\"", After(output, "show"));
        Assert.Contains("title \"Weekly Cape\"\n          price \"1200\"\n          skinImg img:sprite 300x300", After(output, "show"));
        Assert.Contains("expires \"Expires in 27 hours, ", After(output, "show"));

        // A shop reply that fails after its first group leaves the whole list to the sales feed.
        host.Serve("fnbr.co/api/shop", shop.Replace("\"daily\"", "\"none\""));
        var partial = host.Run("call SSOPvPSalesScript.show", "show SSOPvPSalesScript");
        Assert.Contains("logText \"Found 2 items for sale.\"", After(partial, "show"));
    }

    [Fact]
    public void CosmeticsListTypesByRarityAndUpcomingWithRememberedImageSettings()
    {
        using var host = new HostRun();
        // rarityClicked 3 shows only the legendary panel. Reopening with the upcoming list reuses
        // the first tile and adds a second. Turning auto images off is stored.
        var output = host.Run("call CosmeticsListScript.ShowOutfits", "call CosmeticsListScript.rarityClicked 3", "close CosmeticsListScript", "call CosmeticsListScript.ShowLeaked", "set CosmeticsListScript.toggleAuto off");
        Assert.Contains("+ Canvas/Cosmetics/title \"Legendary Outfits\"", output);
        Assert.Contains("+ Canvas/Cosmetics/rarityPanel/Rarity3/Fill color:#A149E0FF", output);
        Assert.DoesNotContain("rarityPanel/Rarity2", output);
        Assert.Contains("~ Canvas/Cosmetics/content/SaleTile/title \"Nightshade\"", output);
        Assert.Contains("+ Canvas/Cosmetics/content/SaleTile#1/title \"Comet\"", output);
        // In the new run the auto-image toggle is still off, so the emote tile prints with an
        // empty image. Clicking the tile loads it at 128x128.
        var second = host.Run("call CosmeticsListScript.ShowEmotes", "show CosmeticsListScript", "call PvPSalePrefabScript#0.clicked");
        Assert.Contains("toggleAuto [ ]", After(second, "show"));
        Assert.Contains("title \"Floss\"\n      price \"800\"\n      skinImg\n", After(second, "show"));
        Assert.Contains("~ Canvas/Cosmetics/content/SaleTile/skinImg img:sprite 128x128", second);
    }

    [Fact]
    public void ThePooledListFillsTheSameRows()
    {
        using var host = new HostRun();
        // With SCENE_DYNAMIC_LIST the list is pooled: rows appear under contentDynamic and never
        // under content.
        host.Env["SCENE_DYNAMIC_LIST"] = "true";
        var output = host.Run("call CosmeticsListScript.ShowOutfits", "call CosmeticsListScript.ReorderItemsByPos 0");
        Assert.Contains("+ Canvas/Cosmetics/contentDynamic/SaleTile/title \"Raptor\"", output);
        Assert.Contains("+ Canvas/Cosmetics/contentDynamic/SaleTile#1/title \"Sparkle\"", output);
        Assert.DoesNotContain("Canvas/Cosmetics/content/", output);
    }

    [Fact]
    public void PvPWeaponsFromDropdownsOrThePickerWithColouredDifferences()
    {
        using var host = new HostRun();
        // The first weapon comes from the dropdown and the second from the picker. selectorModeDD
        // and wepList1 2 then switch weapon 1 to SCAR. Each stat's Diff carries a sign and a
        // colour for its direction.
        var output = host.Run("call PvPWeaponListScript.loadAndShow", "call PvPPickWeaponDialogScript.show False", "call PvPImgWepPrefabScript#4.clicked", "call PvPWeaponListScript.selectorModeDD", "set PvPWeaponListScript.wepList1 2");
        Assert.Contains("+ Canvas/PvPWeapons/statRecoilDownSight/Value1 \"80%\"", output);
        Assert.Contains("~ Canvas/PvPWeapons/w2Name \"Pump Shotgun\"", output);
        Assert.Contains("~ Canvas/PvPWeapons/statDmg/Diff \"+65\" color:#00FF00FF", output);
        Assert.Contains("~ Canvas/PvPWeapons/w1Name \"SCAR\"", output);
        Assert.Contains("~ Canvas/PvPWeapons/statEffectiveDPS/Diff \"-88.97\" color:#FF0000FF", output);
    }

    [Fact]
    public void PvPItemsWithNeighboursPrevNextAndThePicker()
    {
        using var host = new HostRun();
        // Two nextItem calls move from Bandages to Shield Potion, the last item, so Previous shows
        // and Next does not. Picking PvPImgWepPrefabScript#1 jumps straight to Med Kit.
        var output = host.Run("call PvPItemListScript.loadAndShow", "call PvPItemListScript.nextItem", "call PvPItemListScript.nextItem", "show PvPItemListScript", "call PvPPickItemDialogScript.show", "call PvPImgWepPrefabScript#1.clicked");
        Assert.Contains("+ Canvas/PvPItems/title \"Bandages\"", output);
        Assert.Contains("~ Canvas/PvPItems/title \"Shield Potion\"", output);
        Assert.Contains("Previous\n", After(output, "show"));
        // The cut at the next "$ call" keeps only the panel printed by show, so later picker
        // output cannot affect the check.
        Assert.DoesNotContain("Next\n", After(output, "show").Substring(0, After(output, "show").IndexOf("$ call")));
        Assert.Contains("~ Canvas/PvPItems/title \"Med Kit\"", After(output, "call PvPImgWepPrefabScript"));
    }
}
