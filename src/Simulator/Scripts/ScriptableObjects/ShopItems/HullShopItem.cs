/*
 * Holds one hull's physics settings, its own lists of fairing, material, foil and solar panel
 * items, and the points and offsets that place parts on it. The boat builder reads these fields to
 * compute the boat configuration, and looks up the hull-specific parts here instead of in the
 * shared inventory. Lookups compare UniqueId and return null when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Hull item", menuName = "Simulator/Shop items/Hull item")]
public class HullShopItem : ShopItem
{
    [Header("Dynamics")]
    public float Mass = 100f;
    public Vector3 LinearDragMultiplier = Vector3.one;
    public float AngularDragMultiplier = 1f;
    public float DepthBeforeSubmerged = 1f;
    public float UpwardsForceMultiplier = 7f;
    [Header("Sensitive properties")]
    public float MaxRuddarAngle = 35f;
    public float SteeringStrength = 20;
    [Header("Properties that might not be used")]
    public bool SupportsFoils = true;
    [Header("Items")]
    public List<FairingShopItem> FairingItems;
    public List<MaterialShopItem> MaterialItems;
    public List<FoilShopItem> FoilItems;
    public List<SolarPanelShopItem> SolarPanelItems;
    /// <summary>
    /// The builder moves the Boat component's motor transform to this local position.
    /// </summary>
    public Vector3 MotorForcePosition;
    [Header("Visuals")]
    public Vector3 PropellerPosition;
    public Vector3 PropellerRotation;
    public GameObject Visual;
    public Vector3 HullOffset;
    /// <summary>
    /// Floating points go to the boat's floater; foil points are copied by index onto the Foils
    /// component's points, so this array needs at least as many entries as that component has.
    /// </summary>
    public Vector3[] FloatingPoints;
    public Vector3[] FoilPoints;
    public Vector3 FoilOffset;
    /// <summary>
    /// The four categories whose items belong to a single hull; TryGetItem searches them in this
    /// order and returns the first UniqueId match.
    /// </summary>
    public static ShopItemCategory[] HullSpecificCategories { get; } = new[]
    {
        ShopItemCategory.HullFairing, ShopItemCategory.Material, ShopItemCategory.Foil, ShopItemCategory.SolarPanel
    };

    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Hull;
    }

    public IEnumerable<ShopItem> GetItems(ShopItemCategory category)
    {
        switch (category)
        {
            case ShopItemCategory.HullFairing:
                return FairingItems;
            case ShopItemCategory.Material:
                return MaterialItems;
            case ShopItemCategory.Foil:
                return FoilItems;
            case ShopItemCategory.SolarPanel:
                return SolarPanelItems;
            default:
                // Any other category, such as Motor, logs an error and yields null.
                Debug.LogError("HullShopItem/GetItems: Unsupported category: " + category);
                return null;
        }
    }

    public bool TryGetItem(string name, out ShopItem item)
    {
        foreach (var category in HullSpecificCategories)
        {
            var availableItems = GetItems(category);

            // All four lists must be assigned, because a null list returned by GetItems makes this
            // foreach throw.
            foreach (var candidate in availableItems)
            {
                if (candidate.UniqueId == name)
                {
                    item = candidate;
                    return true;
                }
            }
        }

        item = null;
        return false;
    }

    public override void HidePreview(ShopPreview preview)
    {
        preview.DisableVisual(UniqueId);
    }

    public override void ShowPreview(ShopPreview preview)
    {
        preview.EnableOrInstantiateHull(Visual, UniqueId, this);
    }

    public FairingShopItem GetFairingByName(string name)
    {
        // List.Find returns null when no fairing has that UniqueId, and the three lookups below
        // behave the same way.
        return FairingItems.Find(i => i.UniqueId == name);
    }

    public MaterialShopItem GetMaterialByName(string name)
    {
        return MaterialItems.Find(i => i.UniqueId == name);
    }

    public FoilShopItem GetFoilByName(string name)
    {
        return FoilItems.Find(i => i.UniqueId == name);
    }

    public SolarPanelShopItem GetSolarPanelByName(string name)
    {
        return SolarPanelItems.Find(i => i.UniqueId == name);
    }

    public override void ShowInfo(ShopItemScrollSelector itemSelector)
    {
        itemSelector.SetIcon(Icon);
        itemSelector.SetDescription(Description);
    }

    public override NamedValue[] GetProperties()
    {
        // Hull Resistance shows only the z component of the drag multiplier, so (1, 1, 1.2) is
        // shown as 1.2.
        return new NamedValue[]
        {
            new("Mass", Mass, "kg"),
            new("Hull Resistance", LinearDragMultiplier.z)
        };
    }
}
