/*
 * Foil shop asset holding a visual prefab, mass, lift and drag multipliers, speed thresholds and a
 * position offset. Showing the preview enables or instantiates the visual under this item's
 * UniqueId, and hiding it disables the visual with that same id. The property list shows mass and
 * the z drag multiplier.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Foil item", menuName = "Simulator/Shop items/Foil item")]
public class FoilShopItem : ShopItem
{
    public GameObject Visual;
    public float Mass = 20;
    public float UpwardsForceMultiplier = 7;
    public Vector3 LinearDragMultiplier = Vector3.one;
    public float AngularDragMultiplier = 1;
    public float SpeedAtFullProtrusion = 50;
    public float SpeedBeforeLifting = 17;
    public Vector3 Offset = Vector3.zero;

    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Foil;
    }

    /// <summary>
    /// Uses the same UniqueId as ShowPreview, so the visual that gets disabled is the one this item
    /// enabled.
    /// </summary>
    public override void HidePreview(ShopPreview preview)
    {
        preview.DisableVisual(UniqueId);
    }

    public override void ShowPreview(ShopPreview preview)
    {
        preview.EnableOrInstantiateFoil(Visual, UniqueId);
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
            new NamedValue("Mass", Mass, "kg", true),
            new NamedValue("Foil Resistance", LinearDragMultiplier.z, "", true),
            UsableOnSpecificHullsProperty
        };
    }
}
