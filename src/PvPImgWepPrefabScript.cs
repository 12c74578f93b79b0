using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the weapon or item picker: the icon on its rarity card. A tap reports the choice to
/// the dialog that made the cell.
/// </summary>
public class PvPImgWepPrefabScript : MonoBehaviour
{
    public Image icon;
    public Image background;

    private PvPWeapon weapon;
    private PvPPickWeaponDialogScript weaponDialog;
    private PvPItem item;
    private PvPPickItemDialogScript itemDialog;

    public void init(PvPWeapon weapon, PvPPickWeaponDialogScript dialog)
    {
        this.weapon = weapon;
        weaponDialog = dialog;
        icon.sprite = SpriteResolver.GetBRWeapon(weapon.img);
        background.sprite = SpriteResolver.GetRarityCard(weapon.rarity);
    }

    public void init(PvPItem item, PvPPickItemDialogScript dialog)
    {
        this.item = item;
        itemDialog = dialog;
        icon.sprite = SpriteResolver.GetBRItem(item.img);
        background.sprite = SpriteResolver.GetRarityCard(item.rarity);
    }

    public void clicked()
    {
        if (weapon != null)
        {
            weaponDialog.weaponChosen(weapon);
        }
        else
        {
            itemDialog.itemChosen(item);
        }
    }
}
