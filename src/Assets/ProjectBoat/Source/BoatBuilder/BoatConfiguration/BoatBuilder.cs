/*
 * Picks one part component of each kind from the boat's child objects and combines their values
 * into the sibling BoatConfiguration. In Awake the parts come either from whichever children are
 * active (GetPropertiesInChildren) or from part numbers stored in the owning player's Photon
 * custom properties (GetPropertiesFromPlayer), which switches the chosen children on. Both paths
 * fill the same private fields, and ApplyProperties reads those fields, so one of them must run
 * before it. GetPropertiesOfCategory and GetActivePropertyOfCategory expose the candidate parts
 * and the current choice for each BuildingManager category.
 */
using System;
using Photon.Pun;
using UnityEngine;

[RequireComponent(typeof(BoatConfiguration))]
public class BoatBuilder : MonoBehaviourPun
{
    /// <summary>
    /// When true, Awake writes the loaded parts into the configuration right after loading them.
    /// </summary>
    [SerializeField] private bool _ApplyOnAwake;
    /// <summary>
    /// Chooses where Awake gets the parts: from the owner's custom properties when true, or from
    /// the already active children when false.
    /// </summary>
    [SerializeField] private bool _ReadFromPlayer;
    
    private BoatConfiguration _config;
    
    /// <summary>
    /// The chosen part of each kind, filled by GetPropertiesInChildren or GetPropertiesFromPlayer
    /// and read by ApplyProperties; _foilProperties may stay null, which stands for a boat without
    /// foils.
    /// </summary>
    private HullProperties _hullProperties;
    private HullFaringProperties _hullFaringProperties;
    private HullMaterialProperties _HullMaterialProperties;
    private FoilProperties _foilProperties;
    private MotorProperties _motorProperties;
    private RuddarProperties _ruddarProperties;
    private PropellerProperties _propellerProperties;
    private BatteryProperties _batteryProperties;

    void Awake()
    {
        _config = GetComponent<BoatConfiguration>();
        // Reading from the player needs a Photon connection; otherwise an error is logged and no
        // parts are loaded here.
        if (_ReadFromPlayer)
        {
            if (PhotonNetwork.IsConnected)
            {
                    GetPropertiesFromPlayer();
                
            }
            else
            {
                Debug.LogError("BoatBuilder/Awake: Can not read values from player because client is not connected");
            }
        }
        else
        {
            GetPropertiesInChildren();
        }
        if (_ApplyOnAwake)
        {
            ApplyProperties();
        }
    }

    /// <summary>
    /// Also reachable from the component's context menu in the editor; it re-reads the active
    /// children, so it ignores the player's stored choice.
    /// </summary>
    [ContextMenu("UpdateConfiguration")]
    public void UpdateConfiguration()
    {
        GetPropertiesInChildren();
        ApplyProperties();
    }

    /// <summary>
    /// Combines the loaded parts into BoatConfiguration values; every part field except
    /// _foilProperties must be non-null before the call.
    /// </summary>
    public void ApplyProperties()
    {
        // Mass example: hull 100 × material multiplier 1.2 + motor 20 + battery 15 = 155. A foil
        // of mass 5 makes it 160 below, and the Mass setter then adds the pilot mass for the
        // Rigidbody.
        _config.Mass = _hullProperties.Mass*_HullMaterialProperties.MassMultiplier+ _motorProperties.Mass+ _batteryProperties.Mass;
        var drag = Vector3.zero;
        // Hull and fairing drag multiply per axis, e.g. hull (1, 2, 0.5) with fairing (0.8, 1, 1)
        // gives (0.8, 2, 0.5).
        drag.x = _hullProperties.LinearDragMultiplier.x*_hullFaringProperties.LinearDragMultiplier.x;
        drag.y = _hullProperties.LinearDragMultiplier.y*_hullFaringProperties.LinearDragMultiplier.y;
        drag.z = _hullProperties.LinearDragMultiplier.z*_hullFaringProperties.LinearDragMultiplier.z;
        _config.LinearDragMultiplierOfHull =  drag;
        _config.AngularDragMultiplierOfHull =  _hullProperties.AngularDragMultiplier*_hullFaringProperties.AngularDragMultiplier;
        _config.UpwardsForceMultiplierOfHull = _hullProperties.UpwardsForceMultiplier;
        _config.DepthBeforeSubmerged =  _hullProperties.DepthBeforeSubmerged;
        _config.SteeringStrength =  _ruddarProperties.SteeringStrength ;
        
        // A null foil part is the only sign of a foilless boat; in that case the foil values
        // already in the configuration are left as they were, and the Foils component is switched
        // off.
        _config.HasFoils = _foilProperties != null;
        if (_config.HasFoils)
        {
            // Foil mass is added on top of the sum computed above.
            _config.Mass += _foilProperties.Mass;
            _config.LinearDragMultiplierOfFoils = _foilProperties.LinearDragMultiplier;
            _config.AngularDragMultiplierOfFoils = _foilProperties.AngularDragMultiplier;
            _config.UpwardsForceMultiplierOfFoils = _foilProperties.UpwardsForceMultiplier;
            _config.SpeedAtFullProtrusion = _foilProperties.SpeedAtFullProtrusion;
            _config.SpeedBeforeLifting = _foilProperties.SpeedBeforeLifting;
        }
        else
        {
            GetComponent<Foils>().enabled = false;
        }
        _config.MaxMotorForce =  _motorProperties.MaxForce;
        _config.MaxRequiredCurrent =  _motorProperties.MaxCurrent;
        _config.MaxRudderAngle =  _ruddarProperties.MaxRuddarAngle;
        _config.PropulsiveEfficiency =  _propellerProperties.PropulsiveEfficiency ;
        
        _config.NominalVoltage = _batteryProperties.NominalVoltage;
        _config.NominalCapacity = _batteryProperties.NominalCapacity;
        _config.MaximumCurrent = _batteryProperties.MaximumCurrent;
        _config.MaximumIncomingPower = _hullProperties.MaxIncomingPower;
    }

    /// <summary>
    /// GetComponentInChildren without the includeInactive flag searches only active objects, so
    /// each field gets the first active child of that kind, or null if none is active.
    /// </summary>
    public void GetPropertiesInChildren()
    {
        _hullProperties = GetComponentInChildren<HullProperties>();
        _hullFaringProperties = GetComponentInChildren<HullFaringProperties>();
        _HullMaterialProperties = GetComponentInChildren<HullMaterialProperties>();
        _foilProperties = GetComponentInChildren<FoilProperties>();
        _motorProperties = GetComponentInChildren<MotorProperties>();
        _ruddarProperties = GetComponentInChildren<RuddarProperties>();
        _propellerProperties = GetComponentInChildren<PropellerProperties>();
        _batteryProperties = GetComponentInChildren<BatteryProperties>();

        
        // All foil visuals of the chosen hull are hidden first, so afterwards at most the one
        // matching the foil part is visible.
        for (int i = 0; i < _hullProperties.FoilVisuals.Length; i++)
        {
            _hullProperties.FoilVisuals[i].SetActive(false);
        }
        if (_foilProperties != null)
        {
            // Tier counts from 1 while the visual array counts from 0, so tier 2 shows
            // FoilVisuals[1].
            _hullProperties.FoilVisuals[_foilProperties.Tier-1].SetActive(true);    
        }
        
    }

    /// <summary>
    /// Lists every candidate part of a category, inactive ones included, so they can be chosen
    /// between; a category not handled here logs an error and returns null.
    /// </summary>
    public BoatProperty[] GetPropertiesOfCategory(BuildingManager.PartCategory category)
    {
        switch (category)
        {
            case (BuildingManager.PartCategory.Hull):
                return GetPropertiesOfType<HullProperties>();
            case (BuildingManager.PartCategory.HullFaring):
                return GetPropertiesOfType<HullFaringProperties>();
            case (BuildingManager.PartCategory.HullMaterial):
                return GetPropertiesOfType<HullMaterialProperties>();
            case (BuildingManager.PartCategory.Foil):
                
                // The foil list puts real foils first and FoilDisabledProperties entries after
                // them, e.g. 3 foils and 1 disabled entry give a 4-element array with the disabled
                // entry at index 3.
                var foils = GetPropertiesOfType<FoilProperties>();
                var disabledFoils = GetPropertiesOfType<FoilDisabledProperties>();
                var foilProperties = new BoatProperty[foils.Length + disabledFoils.Length];
                foils.CopyTo(foilProperties, 0);
                disabledFoils.CopyTo(foilProperties, foils.Length);
                return foilProperties;
            case (BuildingManager.PartCategory.Motorization):
                return GetPropertiesOfType<MotorProperties>();
            case (BuildingManager.PartCategory.Propeller):
                return GetPropertiesOfType<PropellerProperties>();
            case (BuildingManager.PartCategory.BatteryPack):
                return GetPropertiesOfType<BatteryProperties>();
            default: Debug.LogError("BoatBuilder/GetPropertiesOfCategory: Category not configured");
                break;
        }

        return null;
    }

    /// <summary>
    /// Returns the part in use; only active children are searched, so the result follows which
    /// child objects are switched on.
    /// </summary>
    public BoatProperty GetActivePropertyOfCategory(BuildingManager.PartCategory category)
    {
        switch (category)
        {
            case (BuildingManager.PartCategory.Hull):
                return GetComponentInChildren<HullProperties>();
            case (BuildingManager.PartCategory.HullFaring):
                return GetComponentInChildren<HullFaringProperties>();
            case (BuildingManager.PartCategory.HullMaterial):
                return GetComponentInChildren<HullMaterialProperties>();
            case (BuildingManager.PartCategory.Foil):
                // When no foil is active, the active FoilDisabledProperties entry stands for the
                // foil slot.
                var foil = GetComponentInChildren<FoilProperties>();
                if (foil != null)
                {
                    return foil;
                   
                }
                return GetComponentInChildren<FoilDisabledProperties>();
            case (BuildingManager.PartCategory.Motorization):
                return GetComponentInChildren<MotorProperties>();
            case (BuildingManager.PartCategory.Propeller):
                return GetComponentInChildren<PropellerProperties>();
            case (BuildingManager.PartCategory.BatteryPack):
                return GetComponentInChildren<BatteryProperties>();
            default: Debug.LogError("BoatBuilder/GetActivePropertyOfCategory: Category not configured");
                break;
        }

        return null;
    }

    /// <summary>
    /// The true argument includes inactive children, so parts that are switched off are still
    /// returned.
    /// </summary>
    public T[] GetPropertiesOfType<T>() where T:BoatProperty
    {
        return GetComponentsInChildren<T>(true);
    }

    /// <summary>
    /// Each category is stored under the enum value's name as a 1-based part number. ReadPartIndex
    /// turns that number into an array index, and the chosen child's GameObject is switched on.
    /// Other children keep their current active state.
    /// </summary>
    public void GetPropertiesFromPlayer()
    {
        // Requires a BoatOwnerProperties component on the same object with its Owner set.
        var playerProperties = GetComponent<BoatOwnerProperties>().Owner.CustomProperties;
        var hulls = GetComponentsInChildren<HullProperties>(true);
        int hullIndex = ReadPartIndex(playerProperties[BuildingManager.PartCategory.Hull.ToString()], hulls.Length);
        _hullProperties = hulls[hullIndex];
        _hullProperties.gameObject.SetActive(true);
        var farings = GetComponentsInChildren<HullFaringProperties>(true);
        _hullFaringProperties = farings[ReadPartIndex(playerProperties[BuildingManager.PartCategory.HullFaring.ToString()], farings.Length)];
        _hullFaringProperties.gameObject.SetActive(true);
        var materials = GetComponentsInChildren<HullMaterialProperties>(true);
        _HullMaterialProperties = materials[ReadPartIndex(playerProperties[BuildingManager.PartCategory.HullMaterial.ToString()], materials.Length)];
        _HullMaterialProperties.gameObject.SetActive(true);
        _foilProperties = null;
        // The foil number is checked against the hull's visual count, not the number of foil
        // parts, so the second test below keeps the index inside foilParts.
        int FoilIndex = ReadPartIndex(playerProperties[BuildingManager.PartCategory.Foil.ToString()], _hullProperties.FoilVisuals.Length);
        var foilParts = GetComponentsInChildren<FoilProperties>(true);
        // An index of 2, or one with no matching foil part, leaves _foilProperties null, which
        // ApplyProperties treats as having no foils; the visual at that index is shown either way.
        if (FoilIndex != 2 && FoilIndex < foilParts.Length)
        {
            _foilProperties = foilParts[FoilIndex];
            _foilProperties.gameObject.SetActive(true);
        }
        _hullProperties.FoilVisuals[FoilIndex].SetActive(true);
        var motors = GetComponentsInChildren<MotorProperties>(true);
        _motorProperties = motors[ReadPartIndex(playerProperties[BuildingManager.PartCategory.Motorization.ToString()], motors.Length)];
        _motorProperties.gameObject.SetActive(true);
        // The rudder is not chosen separately: its values are read from the chosen motor's
        // GameObject.
        _ruddarProperties = _motorProperties.GetComponent<RuddarProperties>();
        var propellers = GetComponentsInChildren<PropellerProperties>(true);
        _propellerProperties = propellers[ReadPartIndex(playerProperties[BuildingManager.PartCategory.Propeller.ToString()], propellers.Length)];
        _propellerProperties.gameObject.SetActive(true);
        var batteries = GetComponentsInChildren<BatteryProperties>(true);
        _batteryProperties = batteries[ReadPartIndex(playerProperties[BuildingManager.PartCategory.BatteryPack.ToString()], batteries.Length)];
        _batteryProperties.gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns a stored 1-based part number into a 0-based index, e.g. 3 with count 5 gives 2. A
    /// non-int value, 0, or a number above count logs an error and falls back to index 0.
    /// </summary>
    private static int ReadPartIndex(object value, int count)
    {
        if (value is int number && number >= 1 && number <= count)
        {
            return number - 1;
        }
        Debug.LogError("BoatBuilder/GetPropertiesFromPlayer: Invalid part index");
        return 0;
    }
}
