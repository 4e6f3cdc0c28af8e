/*
 * Battery shop asset holding voltage, capacity in joules, current limit and mass. It has no 3D
 * preview, and its info panel shows only the icon and description. Its listed properties turn the
 * capacity into kWh and an overcharge count.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Battery item", menuName = "Simulator/Shop items/Battery item")]
public class BatteryShopItem : ShopItem
{
    public float NominalVoltage = 48;
    public float NominalCapacity = 2000; // in J
    public float MaximumCurrent = 2000; // in A
    public float Mass = 2;

    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Battery;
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
    /// The capacity is divided by 3.6e6 J per kWh. For example, 7.2e6 J shows as 2 kWh, and the
    /// overcharge count is floor(7.2e6 / 1.5e6) - 1 = 4 - 1 = 3.
    /// </summary>
    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            new NamedValue("Nominal capacity", NominalCapacity / 3.6e6f, "kWh"),
            new NamedValue("Maximum current", MaximumCurrent, "A"),
            new NamedValue("Maximum number of overcharge", Mathf.FloorToInt(NominalCapacity / 1.5e6f) - 1, ""),
            UsableOnAllHullsProperty
        };
    }
}
