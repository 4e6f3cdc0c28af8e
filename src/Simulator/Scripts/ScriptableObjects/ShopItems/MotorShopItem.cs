/*
 * Motor item whose Mass is added to the boat mass and whose MaxForce and MaxCurrent become the
 * boat's maximum motor force and maximum required current. It has no preview visual.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Motor item", menuName = "Simulator/Shop items/Motor item")]
public class MotorShopItem : ShopItem
{
    public float Mass = 2;
    public float NominalVoltage = 48;
    public float MaxForce = 1000f;
    public float MaxCurrent = 140;

    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Motor;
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
        // The list shows current and mass, but not MaxForce.
        return new NamedValue[]
        {
            new("Maximum current demand", MaxCurrent, "A"),
            new("Mass", Mass, "kg"),
            UsableOnAllHullsProperty
        };
    }
}
