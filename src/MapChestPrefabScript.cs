using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One map marker. type is null for a chest, or "vending", "shoppingcart" or "ammobox"; the icon
/// is Images/Map/ and the type. Tapping a chest loads its screenshot.
/// </summary>
public class MapChestPrefabScript : MonoBehaviour
{
    public Image icon;

    private MapCoord coord;
    private string type;

    public void init(MapCoord coord, string type)
    {
        this.coord = coord;
        this.type = type;
        icon.sprite = Resources.Load<Sprite>("Images/Map/" + (type ?? "chest"));
    }

    public void clicked()
    {
        if (type == null)
        {
            FindObjectOfType<ImageDialogScript>().loadChest(coord);
        }
    }
}
