/*
 * Flag shop asset. Its preview places the item's own icon on the preview boat's flag, and hiding
 * the preview does nothing.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Flag item", menuName = "Simulator/Shop items/Flag item")]
public class FlagShopItem : ShopItem
{
    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Flag;
    }

    public override void HidePreview(ShopPreview preview)
    {
    }

    public override void ShowPreview(ShopPreview preview)
    {
        preview.SetFlag(Icon);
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
