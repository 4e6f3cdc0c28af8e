/*
 * Suit item that carries no data of its own: its preview hooks do nothing, and its only listed
 * property says it fits all hulls.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Suit item", menuName = "Simulator/Shop items/Suit item")]
public class SuitShopItem : ShopItem
{
    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Suit;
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
