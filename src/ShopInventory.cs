/*
 * Holds the shop's catalogue as serialized lists, one per top-level item category, and answers
 * queries over it. It lists the items for a category, looks items up by unique id, and finds
 * extreme stat values across the catalogue. Parts that belong to a hull, such as fairings, foils
 * and solar panels, are not stored here. They are reached through each HullShopItem, so listing
 * falls back to the selected hull and id lookup falls back to every hull. The min/max methods scan
 * the whole catalogue whatever its unlock state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

[CreateAssetMenu(fileName = "Shop inventory", menuName = "Simulator/Shop inventory")]
public class ShopInventory : ScriptableObject
{
    [SerializeField] private List<HullShopItem> _hulls;
    [SerializeField] private List<MotorShopItem> _motors;
    [SerializeField] private List<PropellerShopItem> _propellers;
    [SerializeField] private List<BatteryShopItem> _batteries;
    [SerializeField] private List<FlagShopItem> _flags;
    [SerializeField] private List<GadgetShopItem> _gadgets;
    [SerializeField] private List<SuitShopItem> _suits;
    [SerializeField] private List<HelmetShopItem> _helmets;
    [SerializeField] private List<ColorShopItem> _colors;

    /// <summary>
    /// Returns the items to list for a category. Top-level categories come from this asset's own
    /// lists, and any other category is asked of the selected hull. When unlockedGroups is given,
    /// only items with an empty unlock group or a group in that list are kept, and null skips the
    /// filter. The result is a lazy LINQ view over the serialized lists, so it reflects the lists
    /// and unlockedGroups as they are when enumerated.
    /// </summary>
    public IEnumerable<ShopItem> GetAvailabelItems(
        HullShopItem selectedHull, ShopItemCategory category, List<string> unlockedGroups
    )
    {
        IEnumerable<ShopItem> items = new List<ShopItem>();

        switch (category)
        {
            case ShopItemCategory.Hull:
                items = _hulls.Cast<ShopItem>();
                break;
            case ShopItemCategory.Motor:
                items = _motors.Cast<ShopItem>();
                break;
            case ShopItemCategory.Propeller:
                items = _propellers.Cast<ShopItem>();
                break;
            case ShopItemCategory.Battery:
                items = _batteries.Cast<ShopItem>();
                break;
            case ShopItemCategory.Flag:
                items = _flags.Cast<ShopItem>();
                break;
            case ShopItemCategory.Gadget:
                items = _gadgets.Cast<ShopItem>();
                break;
            case ShopItemCategory.Suit:
                items = _suits.Cast<ShopItem>();
                break;
            case ShopItemCategory.Helmet:
                items = _helmets.Cast<ShopItem>();
                break;
            case ShopItemCategory.Color:
                items = _colors.Cast<ShopItem>();
                break;
            // Hull-specific categories such as fairing, foil, material or solar panel are not held
            // here, so selectedHull must be set for them; a null result from the hull is logged as
            // an unknown category.
            default:
                IEnumerable<ShopItem> hullItems = selectedHull.GetItems(category);
                
                if (hullItems is null) Debug.LogError($"ShopInventory/GetItems: Unknown category: {category}");

                items = hullItems;
                break;
        }

        if (unlockedGroups is not null)
        {
            // Example: with unlockedGroups ["A"], an item in group "A" or with an empty group
            // passes, and an item in group "B" is dropped.
            items = items.Where(si => si.UnlockGroup == "" || unlockedGroups.Contains(si.UnlockGroup));
        }

        return items;
    }

    /// <summary>
    /// Same listing with no unlock filter, so locked items are included.
    /// </summary>
    public IEnumerable<ShopItem> GetAllItems(HullShopItem selectedHull, ShopItemCategory category)
    {
        return GetAvailabelItems(selectedHull, category, null);
    }

    /// <summary>
    /// Returns the serialized list itself rather than a copy, so changes made by the caller change
    /// this asset's flag list.
    /// </summary>
    public List<FlagShopItem> GetFlagItems()
    {
        return _flags;
    }

    /// <summary>
    /// Checks the top-level lists in a fixed order (hull, motor, propeller, battery, flag, gadget,
    /// suit, helmet, color) and then each hull's own items. The first match wins, so an id repeated
    /// across lists resolves to the earliest list. Logs an error and returns false when nothing
    /// matches.
    /// </summary>
    public bool TryGetItemByName(string name, out ShopItem item)
    {
        item = _hulls.Find(i => i.UniqueId == name);

        if (item != null) return true;

        item = _motors.Find(i => i.UniqueId == name); 
        
        if (item != null) return true;

        item = _propellers.Find(i => i.UniqueId == name);
        
        if (item != null) return true;

        item = _batteries.Find(i => i.UniqueId == name);
        
        if (item != null) return true;

        item = _flags.Find(i => i.UniqueId == name);
        
        if (item != null) return true;

        item = _gadgets.Find(i => i.UniqueId == name);
        
        if (item != null) return true;
        
        item = _suits.Find(i => i.UniqueId == name);
        
        if (item != null) return true;
        
        item = _helmets.Find(i => i.UniqueId == name);
        
        if (item != null) return true;
        
        item = _colors.Find(i => i.UniqueId == name);
        
        if (item != null) return true;

        // Hull parts are searched hull by hull, so an id found on several hulls comes from the
        // first hull in _hulls that has it.
        foreach (HullShopItem hull in _hulls)
        {
            if (hull.TryGetItem(name, out item)) return true;
        }

        Debug.LogError($"ShopInventory/TryGetItemByName: Can not find item with name \"{name}\"");
        return false;
    }
    
    /// <summary>
    /// Hulls only and without logging, so a miss is silent and leaves item null.
    /// </summary>
    public bool TryGetHullItemByName(string name, out HullShopItem item)
    {
        item = _hulls.Find(i => i.UniqueId == name);

        if (item != null) return true;

        return false;
    }

    /// <summary>
    /// Each lookup returns null when no item in that list has the given UniqueId.
    /// </summary>
    public HullShopItem GetHullByName(string name) => _hulls.Find(i => i.UniqueId == name);
    public MotorShopItem GetMotorByName(string name) => _motors.Find(i => i.UniqueId == name);
    public PropellerShopItem GetPropellerByName(string name) => _propellers.Find(i => i.UniqueId == name);
    public BatteryShopItem GetBatteryByName(string name) => _batteries.Find(i => i.UniqueId == name);
    public FlagShopItem GetFlagByName(string name) => _flags.Find(i => i.UniqueId == name);
    public GadgetShopItem GetGadgetByName(string name) => _gadgets.Find(i => i.UniqueId == name);
    public SuitShopItem GetSuitByName(string name) => _suits.Find(i => i.UniqueId == name);
    public HelmetShopItem GetHelmetByName(string name) => _helmets.Find(i => i.UniqueId == name);
    public ColorShopItem GetColorByName(string name) => _colors.Find(i => i.UniqueId == name);

    /// <summary>
    /// Returns the largest weighted z drag value, scoring each hull-with-fairing pair and each foil
    /// separately rather than adding them. Example: hull z 0.8 with fairing z 0.5 at hullWeight 2
    /// scores 0.8, and foil z 0.3 at foilWeight 3 scores 0.9, so 0.9 is returned. Starting from 0
    /// keeps the result at or above 0.
    /// </summary>
    public float GetMaxHydrodynamics(float hullWeight, float foilWeight)
    {
        float value = 0;

        foreach (HullShopItem hull in _hulls)
        {
            foreach (FairingShopItem fairing in hull.FairingItems)
            {
                float finalDrag = hull.LinearDragMultiplier.z * fairing.LinearDragMultiplier.z;

                finalDrag *= hullWeight;

                if (finalDrag > value) value = finalDrag;
            }
            
            foreach (FoilShopItem foil in hull.FoilItems)
            {
                float finalDrag = foil.LinearDragMultiplier.z;

                finalDrag *= foilWeight;
                
                if (finalDrag > value) value = finalDrag;
            }
        }

        return value;
    }
    
    /// <summary>
    /// Highest MaxIncomingPower over every solar panel of every hull; 0 when no hull has a panel.
    /// </summary>
    public float GetMaxSolarPower()
    {
        float value = 0;

        foreach (HullShopItem hull in _hulls)
        {
            foreach (SolarPanelShopItem item in hull.SolarPanelItems)
            {
                float power = item.MaxIncomingPower;
                
                if (power > value) value = power;
            }
        }

        return value;
    }
    
    /// <summary>
    /// Lowest MaxIncomingPower over every hull's solar panels; stays float.MaxValue when there are
    /// none.
    /// </summary>
    public float GetMinSolarPower()
    {
        float value = float.MaxValue;

        foreach (HullShopItem hull in _hulls)
        {
            foreach (SolarPanelShopItem item in hull.SolarPanelItems)
            {
                float power = item.MaxIncomingPower;
                
                if (power < value) value = power;
            }
        }

        return value;
    }
    
    /// <summary>
    /// Largest NominalCapacity among batteries, or 0 for an empty list.
    /// </summary>
    public float GetMaxBatteryCapacity()
    {
        float value = 0;

        foreach (BatteryShopItem item in _batteries)
        {
            float capacity = item.NominalCapacity;
                
            if (capacity > value) value = capacity;
        }

        return value;
    }
    
    /// <summary>
    /// Smallest NominalCapacity; float.MaxValue when _batteries is empty.
    /// </summary>
    public float GetMinBatteryCapacity()
    {
        float value = float.MaxValue;

        foreach (BatteryShopItem item in _batteries)
        {
            float capacity = item.NominalCapacity;
            
            if (capacity < value) value = capacity;
        }

        return value;
    }
    
    /// <summary>
    /// Largest MaximumCurrent among batteries, or 0 for an empty list.
    /// </summary>
    public float GetMaxBatteryCurrent()
    {
        float value = 0;

        foreach (BatteryShopItem item in _batteries)
        {
            float maxCurrent = item.MaximumCurrent;
            
            if (maxCurrent > value) value = maxCurrent;
        }

        return value;
    }
    
    /// <summary>
    /// Smallest MaximumCurrent; float.MaxValue when _batteries is empty.
    /// </summary>
    public float GetMinBatteryCurrent()
    {
        float value = float.MaxValue;

        foreach (BatteryShopItem item in _batteries)
        {
            float maxCurrent = item.MaximumCurrent;
            
            if (maxCurrent < value) value = maxCurrent;
        }

        return value;
    }

    /// <summary>
    /// Adds the heaviest hull, foil, motor and battery, each picked on its own, so the foil may
    /// come from a different hull than the heaviest one. Propellers are not counted. Example: hulls
    /// 50 and 60, foils 5 and 8, motor 10 and battery 20 give 60 + 8 + 10 + 20 = 98.
    /// </summary>
    public float GetMaxMass()
    {
        float hullMass = 0;
        float foilMass = 0;

        foreach (HullShopItem hull in _hulls)
        {
            if (hull.Mass > hullMass) hullMass = hull.Mass;
            
            foreach (FoilShopItem foil in hull.FoilItems)
            { 
                if (foil.Mass > foilMass) foilMass = foil.Mass;
            }
        }
        
        float motorMass = 0;
        
        foreach (MotorShopItem motor in _motors)
        { 
            if (motor.Mass > motorMass) motorMass = motor.Mass;
        }
        
        float batteryMass = 0;
        
        foreach (BatteryShopItem battery in _batteries)
        { 
            if (battery.Mass > batteryMass) batteryMass = battery.Mass;
        }

        return hullMass + foilMass + motorMass + batteryMass;
    }
    
    /// <summary>
    /// Mirror of GetMaxMass using the lightest of each; a list with no entries leaves its term at
    /// float.MaxValue, which then dominates the sum.
    /// </summary>
    public float GetMinMass()
    {
        float hullMass = float.MaxValue;
        float foilMass = float.MaxValue;

        foreach (HullShopItem hull in _hulls)
        {
            if (hull.Mass < hullMass) hullMass = hull.Mass;
            
            foreach (FoilShopItem foil in hull.FoilItems)
            { 
                if (foil.Mass < foilMass) foilMass = foil.Mass;
            }
        }
        
        float motorMass = float.MaxValue;
        
        foreach (MotorShopItem motor in _motors)
        { 
            if (motor.Mass < motorMass) motorMass = motor.Mass;
        }
        
        float batteryMass = float.MaxValue;
        
        foreach (BatteryShopItem battery in _batteries)
        { 
            if (battery.Mass < batteryMass) batteryMass = battery.Mass;
        }

        return hullMass + foilMass + motorMass + batteryMass;
    }
    
    /// <summary>
    /// Strongest motor's MaxForce times the best PropulsiveEfficiency, each chosen independently;
    /// for example 100 × 0.8 = 80. An empty motor or propeller list gives 0.
    /// </summary>
    public float GetMaxThrust()
    {
        float value = 0;

        foreach (MotorShopItem motor in _motors)
        {
            if (motor.MaxForce > value) value = motor.MaxForce;
        }

        float propellerModifier = 0;
        
        foreach (PropellerShopItem prop in _propellers)
        {
            if (prop.PropulsiveEfficiency > propellerModifier) propellerModifier = prop.PropulsiveEfficiency;
        }

        return value * propellerModifier;
    }
    
    /// <summary>
    /// Weakest motor's MaxForce times the lowest PropulsiveEfficiency, chosen independently; an
    /// empty list leaves its factor at float.MaxValue.
    /// </summary>
    public float GetMinThrust()
    {
        float value = float.MaxValue;

        foreach (MotorShopItem motor in _motors)
        {
            if (motor.MaxForce < value) value = motor.MaxForce;
        }

        float propellerModifier = float.MaxValue;
        
        foreach (PropellerShopItem prop in _propellers)
        {
            if (prop.PropulsiveEfficiency < propellerModifier) propellerModifier = prop.PropulsiveEfficiency;
        }
        
        return value * propellerModifier;
    }
}
