/*
 * Gadget shop asset with empty preview methods. Only its icon, description and all-hulls property
 * are shown.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Gadget item", menuName = "Simulator/Shop items/Gadget item")]
public class GadgetShopItem : ShopItem
{
    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Gadget;
    }

    public override void HidePreview(ShopPreview preview)
    {
    }

    public override void ShowPreview(ShopPreview preview)
    {
    }

    public override void ShowInfo(ShopItemScrollSelector itemSelector)
    {
        itemSelector.SetIcon(Icon);
        itemSelector.SetDescription(Description);
    }

    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            UsableOnAllHullsProperty
        };
    }
}
