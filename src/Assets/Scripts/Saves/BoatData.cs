/*
 * Holds one boat's name and, for each shop category, the name of the chosen item, stored as a
 * string. GetByCategory and SetByCategory map each ShopItemCategory value to its matching field.
 * SetItem files an item under its own category through SetByCategory. Serialize and Deserialize
 * turn the public fields to and from JSON with Unity's JsonUtility, which is why the class is
 * marked serializable.
 */
using UnityEngine;

[System.Serializable]
public class BoatData
{
    public string Name;
    public string Hull;
    public string HullFairing;
    public string Material;
    public string Foil;
    public string SolarPanel;
    public string Motor;
    public string Propeller;
    public string Battery;
    public string Flag;
    public string Gadget;
    public string Suit;
    public string Helmet;
    public string Color;

    /// <summary>
    /// Starts with the name "boat" and empty strings rather than nulls in every part field, so a
    /// new boat has no parts chosen and still serializes every field.
    /// </summary>
    public BoatData() {
        Name = "boat";
        Hull = "";
        HullFairing = "";
        Material = "";
        Foil = "";
        SolarPanel = "";
        Motor = "";
        Propeller = "";
        Battery = "";
        Flag = "";
        Gadget = "";
        Suit = "";
        Helmet = "";
        Color = "";
    }

    /// <summary>
    /// Copies field by field. Strings are immutable, so later changes made through SetByCategory on
    /// either object do not affect the other. The original must not be null.
    /// </summary>
    public BoatData(BoatData original) {
        Name = original.Name;
        Hull = original.Hull;
        HullFairing = original.HullFairing;
        Material = original.Material;
        Foil = original.Foil;
        SolarPanel = original.SolarPanel;
        Motor = original.Motor;
        Propeller = original.Propeller;
        Battery = original.Battery;
        Flag = original.Flag;
        Gadget = original.Gadget;
        Suit = original.Suit;
        Helmet = original.Helmet;
        Color = original.Color;
    }

    /// <summary>
    /// Any category without a case logs an error and returns an empty string, which is the same
    /// value as an unset part.
    /// </summary>
    public string GetByCategory(ShopItemCategory category) {
        switch(category) {
            case ShopItemCategory.Hull: {
                return Hull;
            }
            case ShopItemCategory.HullFairing: {
                return HullFairing;
            }
            case ShopItemCategory.Material: {
                return Material;
            }
            case ShopItemCategory.Foil: {
                return Foil;
            }
            case ShopItemCategory.SolarPanel: {
                return SolarPanel;
            }
            case ShopItemCategory.Motor: {
                return Motor;
            }
            case ShopItemCategory.Propeller: {
                return Propeller;
            }
            case ShopItemCategory.Battery: {
                return Battery;
            }
            case ShopItemCategory.Flag: {
                return Flag;
            }
            case ShopItemCategory.Gadget: {
                return Gadget;
            }
            case ShopItemCategory.Suit: {
                return Suit;
            }
            case ShopItemCategory.Helmet: {
                return Helmet;
            }
            case ShopItemCategory.Color: {
                return Color;
            }
            default: {
                Debug.LogError("Unsupported part category: " + category);
                return "";
            }
        }
    }

    /// <summary>
    /// Any category without a case logs an error and leaves every field unchanged.
    /// </summary>
    public void SetByCategory(ShopItemCategory category, string name) {
        switch (category) {
            case ShopItemCategory.Hull: {
                Hull = name;
                return;
            }
            case ShopItemCategory.HullFairing: {
                HullFairing = name;
                return;
            }
            case ShopItemCategory.Material: {
                Material = name;
                return;
            }
            case ShopItemCategory.Foil: {
                Foil = name;
                return;
            }
            case ShopItemCategory.SolarPanel: {
                SolarPanel = name;
                return;
            }
            case ShopItemCategory.Motor: {
                Motor = name;
                return;
            }
            case ShopItemCategory.Propeller: {
                Propeller = name;
                return;
            }
            case ShopItemCategory.Battery: {
                Battery = name;
                return;
            }
            case ShopItemCategory.Flag: {
                Flag = name;
                return;
            }
            case ShopItemCategory.Gadget: {
                Gadget = name;
                return;
            }
            case ShopItemCategory.Suit: {
                Suit = name;
                return;
            }
            case ShopItemCategory.Helmet: {
                Helmet = name;
                return;
            }
            case ShopItemCategory.Color: {
                Color = name;
                return;
            }
            default: {
                Debug.LogError("Unsupported part category: " + category);
                return;
            }
        }
    }

    /// <summary>
    /// Stores the asset's Unity object name as the part identifier, under whatever category the
    /// item's GetCategory override returns.
    /// </summary>
    public void SetItem(ShopItem item)
    {
        SetByCategory(item.GetCategory(), item.name);
    }

    /// <summary>
    /// JsonUtility writes the public fields listed above, so a new field added to the class is
    /// included automatically.
    /// </summary>
    public static string Serialize(BoatData data) {
        return JsonUtility.ToJson(data);
    }

    /// <summary>
    /// Returns a new instance built from the JSON text.
    /// </summary>
    public static BoatData Deserialize(string data) {
        return JsonUtility.FromJson<BoatData>(data);
    }
}
