/*
 * Hull material that only scales the hull's own mass through MassMultiplier and has no preview
 * visual.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Hull material item", menuName = "Simulator/Shop items/Hull material item")]
public class MaterialShopItem: ShopItem
{
    public float MassMultiplier = 1.0f;

    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Material;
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
        // A multiplier of 0.8 gives (1 - 0.8) * 100 = 20, shown as "20" by N0, and a multiplier
        // above 1 gives a negative reduction.
        float massReductionPercentage = (1.0f - MassMultiplier) * 100;

        return new NamedValue[]
        {
            new(
                "Reduces the mass by", massReductionPercentage, "%",
                value => value.ToString("N0")),
            UsableOnSpecificHullsProperty
        };
    }
}
