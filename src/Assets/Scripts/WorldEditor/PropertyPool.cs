/*
 * Holds seven category arrays of boat property assets and hands out three assets per category.
 * GetRandomIndices draws three distinct indices per category by weighted sampling after placing
 * any AlwaysInclude entries, and GetAvailableProperties maps such a jagged index array back to
 * assets keyed by PartCategory. GetDefaultProperties takes the first three assets of each array
 * instead. The private slot fields fix where each category sits in the jagged array, and both
 * methods rely on them and on the count of three.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New property pool", menuName = "Simulator/Boat property pool")]
public class PropertyPool : ScriptableObject
{
    public HullPropertiesSO[] HullProperties;
    /// <summary>
    /// Slot of hulls in the jagged index array; the seven slot values 0 to 6 fill the arrays of
    /// size 7 built and checked below.
    /// </summary>
    private readonly int HullPropertiesIndex = 0;
    public HullFairingPropertiesSO[] HullFairingProperties;
    private readonly int HullFairingPropertiesIndex = 1;
    public HullMaterialPropertiesSO[] HullMaterialProperties;
    private readonly int HullMaterialPropertiesIndex = 2;
    public FoilPropertiesSO[] FoilProperties;
    private readonly int FoilPropertiesIndex = 3;
    public MotorPropertiesSO[] MotorProperties;
    private readonly int MotorPropertiesIndex = 4;
    public PropellerPropertiesSO[] PropellerProperties;
    private readonly int PropellerPropertiesIndex = 5;
    public BatteryPropertiesSO[] BatteryProperties;
    private readonly int BatteryPropertiesIndex = 6;

    /// <summary>
    /// Each inner array holds three ascending indices for one category; every call draws fresh
    /// values from UnityEngine.Random.
    /// </summary>
    public int[][] GetRandomIndices()
    {
        int[][] indices = new int[7][];
        // GetAvailableProperties and GetDefaultProperties read exactly three entries per category,
        // so this count must stay in step with them.
        int count = 3;
        indices[HullPropertiesIndex] = GetRandomNumbers(HullProperties, count);
        indices[HullFairingPropertiesIndex] = GetRandomNumbers(HullFairingProperties, count);
        indices[HullMaterialPropertiesIndex] = GetRandomNumbers(HullMaterialProperties, count);
        indices[FoilPropertiesIndex] = GetRandomNumbers(FoilProperties, count);
        indices[MotorPropertiesIndex] = GetRandomNumbers(MotorProperties, count);
        indices[PropellerPropertiesIndex] = GetRandomNumbers(PropellerProperties, count);
        indices[BatteryPropertiesIndex] = GetRandomNumbers(BatteryProperties, count);

        return indices;
    }

    /// <summary>
    /// Returns indexCount distinct indices into properties. AlwaysInclude entries fill the first
    /// slots in array order, then each round adds one entry drawn by ChoosingWeight among those
    /// neither AlwaysInclude nor already chosen. The loop ends only when every slot is filled, so
    /// remaining entries need positive total weight while slots are empty, and AlwaysInclude
    /// entries must not outnumber indexCount.
    /// </summary>
    private int[] GetRandomNumbers(BoatPropertiesSO[] properties, int indexCount)
    {
        int[] indices = new int[indexCount];
        for (int i = 0; i < indices.Length; i++)
        {
            // -1 marks an empty slot and never equals a real index, so the IndexOf checks below
            // treat unfilled slots as not chosen.
            indices[i] = -1;
        }

        int acceptCount = 0;
        for (int i = 0; i < properties.Length; i++)
        {
            if (properties[i].AlwaysInclude)
            {
                indices[acceptCount] = i;
                acceptCount++;
            }
        }

        while (acceptCount < indexCount)
        {
            // The total is rebuilt each round because chosen entries leave the pool; with weights
            // 5, 3 and 2 and entry 0 taken, it is 5.
            int totalChoosingWeight = 0;
            for (int i = 0; i < properties.Length; i++)
            {
                if (properties[i].AlwaysInclude)
                {
                    continue;
                }

                if (System.Array.IndexOf(indices, i) == -1)
                {
                    totalChoosingWeight += properties[i].ChoosingWeight;
                }
            }

            // The int overload of Random.Range excludes its upper bound, so chosenWeight runs from
            // 0 to total minus 1.
            int chosenWeight = Random.Range(0, totalChoosingWeight);

            // Each remaining entry owns the half-open range from weightOffset to weightOffset plus
            // its weight; with remaining weights 3 and 2 they own 0–2 and 3–4, so chosenWeight 4
            // picks the second, and a zero-weight entry is never picked.
            int weightOffset = 0;
            for (int i = 0; i < properties.Length; i++)
            {
                if (properties[i].AlwaysInclude)
                {
                    continue;
                }

                if (System.Array.IndexOf(indices, i) == -1)
                {
                    if (weightOffset <= chosenWeight && chosenWeight < weightOffset + properties[i].ChoosingWeight)
                    {
                        indices[acceptCount] = i;
                        acceptCount++;
                        break;
                    }

                    weightOffset += properties[i].ChoosingWeight;
                }
            }
        }

        // After sorting, the indices follow asset order in the array rather than pick order, so
        // AlwaysInclude entries lose their leading position.
        System.Array.Sort(indices);

        return indices;
    }

    /// <summary>
    /// Each inner array needs at least three entries, each a valid index into its category array;
    /// the result holds the chosen assets under their PartCategory keys.
    /// </summary>
    public Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> GetAvailableProperties(int[][] indices)
    {
        // A wrong category count yields null after logging an error rather than throwing.
        if (indices.Length != 7)
        {
            Debug.LogError($"PropertyPool/GetAvailableProperties: Property pool expected indices with 7 categories but received one with {indices.Length}");
            return null;
        }

        Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> availableProperties = new Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]>();
        HullPropertiesSO[] hulls = new HullPropertiesSO[3];
        HullFairingPropertiesSO[] hullFairings = new HullFairingPropertiesSO[3];
        HullMaterialPropertiesSO[] hullMaterials = new HullMaterialPropertiesSO[3];
        FoilPropertiesSO[] foils = new FoilPropertiesSO[3];
        MotorPropertiesSO[] motors = new MotorPropertiesSO[3];
        PropellerPropertiesSO[] propellers = new PropellerPropertiesSO[3];
        BatteryPropertiesSO[] batteries = new BatteryPropertiesSO[3];

        // Only the first three indices of each category are read; any further ones are ignored.
        for (int i = 0; i < 3; i++)
        {
            hulls[i] = HullProperties[indices[HullPropertiesIndex][i]];
            hullFairings[i] = HullFairingProperties[indices[HullFairingPropertiesIndex][i]];
            hullMaterials[i] = HullMaterialProperties[indices[HullMaterialPropertiesIndex][i]];
            foils[i] = FoilProperties[indices[FoilPropertiesIndex][i]];
            motors[i] = MotorProperties[indices[MotorPropertiesIndex][i]];
            propellers[i] = PropellerProperties[indices[PropellerPropertiesIndex][i]];
            batteries[i] = BatteryProperties[indices[BatteryPropertiesIndex][i]];
        }

        availableProperties.Add(BuildingManager.PartCategory.Hull, hulls);
        availableProperties.Add(BuildingManager.PartCategory.HullFaring, hullFairings);
        availableProperties.Add(BuildingManager.PartCategory.HullMaterial, hullMaterials);
        availableProperties.Add(BuildingManager.PartCategory.Foil, foils);
        availableProperties.Add(BuildingManager.PartCategory.Motorization, motors);
        availableProperties.Add(BuildingManager.PartCategory.Propeller, propellers);
        availableProperties.Add(BuildingManager.PartCategory.BatteryPack, batteries);

        return availableProperties;
    }

    /// <summary>
    /// Same dictionary shape as GetAvailableProperties but filled with assets 0, 1 and 2 of every
    /// category, so each array needs at least three assets.
    /// </summary>
    public Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> GetDefaultProperties()
    {
        Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> availableProperties = new Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]>();
        HullPropertiesSO[] hulls = new HullPropertiesSO[3];
        HullFairingPropertiesSO[] hullFairings = new HullFairingPropertiesSO[3];
        HullMaterialPropertiesSO[] hullMaterials = new HullMaterialPropertiesSO[3];
        FoilPropertiesSO[] foils = new FoilPropertiesSO[3];
        MotorPropertiesSO[] motors = new MotorPropertiesSO[3];
        PropellerPropertiesSO[] propellers = new PropellerPropertiesSO[3];
        BatteryPropertiesSO[] batteries = new BatteryPropertiesSO[3];

        for (int i = 0; i < 3; i++)
        {
            hulls[i] = HullProperties[i];
            hullFairings[i] = HullFairingProperties[i];
            hullMaterials[i] = HullMaterialProperties[i];
            foils[i] = FoilProperties[i];
            motors[i] = MotorProperties[i];
            propellers[i] = PropellerProperties[i];
            batteries[i] = BatteryProperties[i];
        }

        availableProperties.Add(BuildingManager.PartCategory.Hull, hulls);
        availableProperties.Add(BuildingManager.PartCategory.HullFaring, hullFairings);
        availableProperties.Add(BuildingManager.PartCategory.HullMaterial, hullMaterials);
        availableProperties.Add(BuildingManager.PartCategory.Foil, foils);
        availableProperties.Add(BuildingManager.PartCategory.Motorization, motors);
        availableProperties.Add(BuildingManager.PartCategory.Propeller, propellers);
        availableProperties.Add(BuildingManager.PartCategory.BatteryPack, batteries);

        return availableProperties;
    }

    /// <summary>
    /// Returns the Tier of the last asset in the category's array, so that array is expected in
    /// ascending tier order; an empty array throws.
    /// </summary>
    public int GetHighestTierOfCategory(BuildingManager.PartCategory category)
    {
        switch (category)
        {
            case BuildingManager.PartCategory.Hull:
                return HullProperties[HullProperties.Length - 1].Tier;
            case BuildingManager.PartCategory.HullFaring:
                return HullFairingProperties[HullFairingProperties.Length - 1].Tier;
            case BuildingManager.PartCategory.HullMaterial:
                return HullMaterialProperties[HullMaterialProperties.Length - 1].Tier;
            case BuildingManager.PartCategory.Foil:
                return FoilProperties[FoilProperties.Length - 1].Tier;
            case BuildingManager.PartCategory.Motorization:
                return MotorProperties[MotorProperties.Length - 1].Tier;
            case BuildingManager.PartCategory.Propeller:
                return PropellerProperties[PropellerProperties.Length - 1].Tier;
            case BuildingManager.PartCategory.BatteryPack:
                return BatteryProperties[BatteryProperties.Length - 1].Tier;
            // Any category not listed above reports tier 0.
            default:
                return 0;
        }
    }
}
