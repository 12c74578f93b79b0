/*
 * Shows one billing product's name and description, both taken from static IAPControllerScript
 * helpers, and its localized price, then hands a buy tap to the controller passed to init.
 */
using TMPro;
using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// One supporter product: its name, description and price, and a buy button.
/// </summary>
public class IAPProductScript : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI description;
    public TextMeshProUGUI price;

    private BillingProduct product;
    private IAPControllerScript controller;

    public void init(BillingProduct product, IAPControllerScript controller)
    {
        this.product = product;
        this.controller = controller;
        title.SetText(IAPControllerScript.getIAPName(product));
        description.SetText(IAPControllerScript.getDescription(product));
        price.SetText(product.LocalizedPrice);
    }

    public void buyClicked()
    {
        // Uses the product and controller stored by init, so init must run before any tap.
        controller.BuyItem(product);
    }
}
