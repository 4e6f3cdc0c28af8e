/*
 * Solar panel item, offered per hull, whose Mass is added to the boat mass and whose
 * MaxIncomingPower sets the configuration's maximum incoming power.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Solar panel item", menuName = "Simulator/Shop items/Solar panel item")]
public class SolarPanelShopItem : ShopItem
{
    public float Mass;
    public float MaxIncomingPower;

    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.SolarPanel;
    }

    /// <summary>
    /// Both preview hooks are empty, so choosing a panel changes no model.
    /// </summary>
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
            new NamedValue("Maximum solar power capacity", MaxIncomingPower, "W", false),
            new NamedValue("Mass", Mass, "kg"),
            UsableOnSpecificHullsProperty
        };
    }
}
