using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map's filter toggles: which kinds of marker and whether the grid are shown. A change
/// reapplies the filter to the markers.
/// </summary>
public class MapFilterScript : MonoBehaviour
{
    public Toggle chestToggle;
    public Toggle vendingToggle;
    public Toggle cartToggle;
    public Toggle ammoToggle;
    public Toggle gridToggle;
    public MapChestScript mapScript;

    public bool showChests { get { return chestToggle.isOn; } }
    public bool showVending { get { return vendingToggle.isOn; } }
    public bool showCarts { get { return cartToggle.isOn; } }
    public bool showAmmo { get { return ammoToggle.isOn; } }
    public bool showGrid { get { return gridToggle.isOn; } }

    public void filterChanged()
    {
        mapScript.updatePOIs();
    }
}
