/*
 * Hull fairing shop asset holding linear and angular drag multipliers. It has no preview, and it
 * is listed as usable on specific hulls only.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Hull fairing item", menuName = "Simulator/Shop items/Hull fairing item")]
public class FairingShopItem : ShopItem
{
    public Vector3 LinearDragMultiplier = Vector3.one;
    public float AngularDragMultiplier = 1;

    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.HullFairing;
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

    /// <summary>
    /// Only the z component of the linear multiplier is shown, as a percentage reduction. For
    /// example, z = 0.85 gives round((1 - 0.85) * 100) = 15%.
    /// </summary>
    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            new NamedValue("Reduces the hull resistance by", Mathf.RoundToInt((1f - LinearDragMultiplier.z) * 100), "%"),
            UsableOnSpecificHullsProperty
        };
    }
}
