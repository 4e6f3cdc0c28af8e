/*
 * Builds a hidden preview object for every hull, for every hull-and-foil pair and for every
 * propeller, all parented to this transform. ShowProperty then shows one of each by switching
 * objects on and off and moving the propeller and foil to the chosen hull's mounts. All visuals
 * are created in Start from the property arrays that BuildingManagerSO supplies, so ShowProperty
 * and the Get* accessors only work after Start has run. The Get* accessors cast the matching array
 * out of the shared dictionary on every call.
 */
using UnityEngine;

public class BoatPreview : MonoBehaviour
{
    private GameObject[] _hullVisuals;

    /// <summary>
    /// Indexed as [hull][foil], because each hull has its own foil mesh for each foil tier.
    /// </summary>
    private GameObject[][] _foilVisuals;

    private GameObject[] _propellerVisuals;


    /// <summary>
    /// These indices point at the visuals currently treated as shown. They start at 0, so the first
    /// ShowProperty call hides entry 0 even though nothing was shown yet.
    /// </summary>
    private int _hullIndex;

    private int _foilIndex;

    private int _propellerIndex;

    /// <summary>
    /// Keyed by part category. Each value is an array whose runtime element type matches the cast
    /// in the related Get* accessor.
    /// </summary>
    private System.Collections.Generic.Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> _availableProperties;


    // Start is called before the first frame update
    void Start()
    {
        _availableProperties = BuildingManagerSO.Instance.GetAvailableProperties();

        _hullVisuals = new GameObject[GetHullProperties().Length];
        for (int i = 0; i < GetHullProperties().Length; i++)
        {
            _hullVisuals[i] = Instantiate(GetHullProperties()[i].Visual, transform);
            _hullVisuals[i].transform.localPosition = GetHullProperties()[i].HullOffset;
            _hullVisuals[i].SetActive(false);
        }

        _foilVisuals = new GameObject[GetHullProperties().Length][];
        for (int i = 0; i < _foilVisuals.Length; i++)
        {
            _foilVisuals[i] = new GameObject[GetFoilProperties().Length];

            for (int j = 0; j < GetFoilProperties().Length; j++)
            {
                // The foil's Tier picks the hull's foil mesh: Tier 1 uses FoilVisuals[0], Tier 2
                // uses FoilVisuals[1]. Every foil tier must therefore be between 1 and the length
                // of FoilVisuals on every hull.
                _foilVisuals[i][j] = Instantiate(GetHullProperties()[i].FoilVisuals[GetFoilProperties()[j].Tier - 1], transform);
                _foilVisuals[i][j].transform.localPosition = GetHullProperties()[i].FoilOffset;
                _foilVisuals[i][j].SetActive(false);
            }
        }



        _propellerVisuals = new GameObject[GetPropellerProperties().Length];
        for (int i = 0; i < GetPropellerProperties().Length; i++)
        {
            _propellerVisuals[i] = Instantiate(GetPropellerProperties()[i].Visual, transform);
            _propellerVisuals[i].SetActive(false);
        }

        // Hull goes first because the Foil case checks SupportsFoils on the current _hullIndex.
        // The Propeller case then places the propeller on that hull. For example, with 3 hulls the
        // first call is ShowProperty(Hull, 2): hull 0 is hidden, hull 2 is shown, and _hullIndex
        // becomes 2.
        ShowProperty(BuildingManager.PartCategory.Hull, GetHullProperties().Length - 1);
        ShowProperty(BuildingManager.PartCategory.Foil, GetFoilProperties().Length - 1);
        ShowProperty(BuildingManager.PartCategory.Propeller, GetPropellerProperties().Length - 1);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, .5f);
    }

    /// <summary>
    /// WARNING: Requires the hull visuals and properties to align directly with the premises that
    /// Property with tier 0 is the first item of the array has tier 1, tier 1 is second item, ...
    /// </summary>
    public void ShowProperty(BuildingManager.PartCategory category, int tier)
    {
        switch (category)
        {
            case BuildingManager.PartCategory.Hull:
                if (_hullIndex != tier)
                {
                    _hullVisuals[_hullIndex].SetActive(false);
                }
                _hullVisuals[tier].transform.localPosition = GetHullProperties()[tier].HullOffset;
                _hullVisuals[tier].SetActive(true);

                // Moves the propeller that is already shown onto the new hull's mount. The mount
                // is PropellerPosition shifted by the hull's HullOffset.
                _propellerVisuals[_propellerIndex].transform.localPosition = GetHullProperties()[tier].PropellerPosition + GetHullProperties()[tier].HullOffset;
                _propellerVisuals[_propellerIndex].transform.localEulerAngles = GetHullProperties()[tier].PropellerRotation;

                // This reads the old _hullIndex before it is overwritten below, so the foil of the
                // previous hull is hidden. The same foil tier is then shown on the new hull only
                // if that hull supports foils.
                _foilVisuals[_hullIndex][_foilIndex].SetActive(false);
                _foilVisuals[tier][_foilIndex].SetActive(GetHullProperties()[tier].SupportsFoils);

                _hullIndex = tier;
                break;

            case BuildingManager.PartCategory.Foil:
                if (_foilIndex != tier)
                {
                    _foilVisuals[_hullIndex][_foilIndex].SetActive(false);
                }

                // The foil index is stored even when the hull has no foils. A later switch to a
                // hull that supports foils then shows this tier through the Hull case.
                if (GetHullProperties()[_hullIndex].SupportsFoils)
                {
                    _foilVisuals[_hullIndex][tier].transform.localPosition = GetHullProperties()[_hullIndex].FoilOffset;
                    _foilVisuals[_hullIndex][tier].SetActive(true);
                }

                _foilIndex = tier;
                break;

            case BuildingManager.PartCategory.Propeller:
                if (_propellerIndex != tier)
                {
                    _propellerVisuals[_propellerIndex].SetActive(false);
                }

                // Uses the current hull's mount, so a propeller chosen before the hull changes is
                // moved again by the Hull case.
                _propellerVisuals[tier].transform.localPosition = GetHullProperties()[_hullIndex].PropellerPosition + GetHullProperties()[_hullIndex].HullOffset;
                _propellerVisuals[tier].transform.localEulerAngles = GetHullProperties()[_hullIndex].PropellerRotation;
                _propellerVisuals[tier].SetActive(true);
                _propellerIndex = tier;
                break;
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException if the category is missing. Throws InvalidCastException unless
    /// the stored array really has HullPropertiesSO elements. The other accessors follow the same
    /// rule for their own types.
    /// </summary>
    public HullPropertiesSO[] GetHullProperties()
    {
        return (HullPropertiesSO[])_availableProperties[BuildingManager.PartCategory.Hull];
    }

    public HullFairingPropertiesSO[] GetHullFairingProperties()
    {
        return (HullFairingPropertiesSO[])_availableProperties[BuildingManager.PartCategory.HullFaring];
    }

    public HullMaterialPropertiesSO[] GetHullMaterialProperties()
    {
        return (HullMaterialPropertiesSO[])_availableProperties[BuildingManager.PartCategory.HullMaterial];
    }

    public FoilPropertiesSO[] GetFoilProperties()
    {
        return (FoilPropertiesSO[])_availableProperties[BuildingManager.PartCategory.Foil];
    }

    public MotorPropertiesSO[] GetMotorProperties()
    {
        return (MotorPropertiesSO[])_availableProperties[BuildingManager.PartCategory.Motorization];
    }

    public PropellerPropertiesSO[] GetPropellerProperties()
    {
        return (PropellerPropertiesSO[])_availableProperties[BuildingManager.PartCategory.Propeller];
    }

    public BatteryPropertiesSO[] GetBatteryProperties()
    {
        return (BatteryPropertiesSO[])_availableProperties[BuildingManager.PartCategory.BatteryPack];
    }
}
