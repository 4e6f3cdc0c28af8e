/*
 * Propeller item with a preview model and an efficiency factor that the builder copies into the
 * boat configuration.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Propeller item", menuName = "Simulator/Shop items/Propeller item")]
public class PropellerShopItem : ShopItem
{
    public GameObject Visual;
    /// <summary>
    /// The Range attribute limits the inspector slider to 0–1, and GetProperties shows the value as
    /// a percentage, so 0.85 becomes 85.
    /// </summary>
    [Range(0, 1)] public float PropulsiveEfficiency = 1f;
    public Vector3 Offset = Vector3.zero;

    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Propeller;
    }

    public override void HidePreview(ShopPreview preview)
    {
        // UniqueId keys the preview's visual, so hiding disables the same object that ShowPreview
        // enabled or created.
        preview.DisableVisual(UniqueId);
    }

    public override void ShowPreview(ShopPreview preview)
    {
        preview.EnableOrInstantiatePropeller(Visual, UniqueId);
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
            new NamedValue("Propulsive efficiency", PropulsiveEfficiency * 100, "%"),
            UsableOnAllHullsProperty
        };
    }
}
