/*
 * Helmet shop asset with empty preview methods. Only its icon, description and all-hulls property
 * are shown.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Helmet item", menuName = "Simulator/Shop items/Helmet item")]
public class HelmetShopItem : ShopItem
{
    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Helmet;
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
