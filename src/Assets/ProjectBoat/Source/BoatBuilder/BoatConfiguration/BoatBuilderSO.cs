/*
 * Builds a boat from ScriptableObject part definitions rather than child components. A
 * PropertyPoolHolder supplies an array of candidate parts for each BuildingManager category, and
 * one stored index per category selects the part in use. ApplyProperties combines the selected
 * parts into BoatConfiguration and places the motor, foil and floating points; InstantiateVisuals
 * spawns the hull, foil and propeller models as children. A locally configured boat does all this
 * in Awake from the pool's defaults. A boat with _ReadFromPlayer waits for OnOwnerInitialized,
 * which first loads the room's pool and the owner's choices, and the getters need that pool filled
 * before they are called.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoatConfiguration))]
[RequireComponent(typeof(Foils))]
[RequireComponent(typeof(Floater))]
public class BoatBuilderSO : MonoBehaviourPun, IOwnerInitialized
{
    /// <summary>
    /// Gates ApplyProperties in both Awake and OnOwnerInitialized; visuals are instantiated either
    /// way.
    /// </summary>
    [SerializeField] private bool _ApplyOnAwake;
    /// <summary>
    /// When true, Awake only caches components, and all building is deferred to OnOwnerInitialized.
    /// </summary>
    [SerializeField] private bool _ReadFromPlayer;
    [SerializeField] private PropertyPoolHolder _propertyPool;
    [SerializeField] private BoatConfiguration _config;

    /// <summary>
    /// Indexes of the selected part in each of the available property arrays
    /// </summary>
    [SerializeField] private int _hullPropertiesIndex;
    [SerializeField] private int _hullFaringPropertiesIndex;
    [SerializeField] private int _HullMaterialPropertiesIndex;
    [SerializeField] private int _foilPropertiesIndex;
    [SerializeField] private int _motorPropertiesIndex;
    [SerializeField] private int _propellerPropertiesIndex;
    [SerializeField] private int _batteryPropertiesIndex;

    /// <summary>
    /// Candidate parts per category; the index fields above are positions in these arrays, counted
    /// from 0.
    /// </summary>
    private Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> _availableProperties;
    /// <summary>
    /// Spawned model instances; the hull instance is also searched for IOwnerInitialized children.
    /// </summary>
    private GameObject _hullVisualInstance;
    private GameObject _foilVisualInstance;
    private GameObject _propellerVisualInstance;

    private Floater _floater;
    private Foils _foils;

    void Awake()
    {
        _config = GetComponent<BoatConfiguration>();
        _floater = GetComponent<Floater>();
        _foils = GetComponent<Foils>();
        // Player-driven boats stop here, because the part pool and the choices arrive later
        // through OnOwnerInitialized.
        if (_ReadFromPlayer) return;

        _availableProperties = _propertyPool.GetDefaultProperties();

        if (_ApplyOnAwake)
        {
            ApplyProperties();
        }

        InstantiateVisuals();

        // Only the instance owned by this client initializes its Battery, and only after
        // ApplyProperties has had its chance to run.
        if (photonView.IsMine)
        {
            GetComponent<Battery>().Initialize();
            
        }
    }

    /// <summary>
    /// Does not re-select parts; it re-applies the current indexes, for example after they are
    /// edited in the inspector.
    /// </summary>
    [ContextMenu("UpdateConfiguration")]
    public void UpdateConfiguration()
    {
        ApplyProperties();
    }

    /// <summary>
    /// Uses the same mass and drag formulas as the child-based builder, but steering strength and
    /// rudder angle come from the hull definition. Each getter call repeats a dictionary lookup and
    /// cast, so every selected entry must be of the expected SO type.
    /// </summary>
    public void ApplyProperties()
    {
        _config.Mass = GetHullProperties().Mass * GetHullMaterialProperties().MassMultiplier + GetMotorProperties().Mass + GetBatteryProperties().Mass;
        var drag = Vector3.zero;
        drag.x = GetHullProperties().LinearDragMultiplier.x * GetHullFairingProperties().LinearDragMultiplier.x;
        drag.y = GetHullProperties().LinearDragMultiplier.y * GetHullFairingProperties().LinearDragMultiplier.y;
        drag.z = GetHullProperties().LinearDragMultiplier.z * GetHullFairingProperties().LinearDragMultiplier.z;
        _config.LinearDragMultiplierOfHull = drag;
        _config.AngularDragMultiplierOfHull = GetHullProperties().AngularDragMultiplier * GetHullFairingProperties().AngularDragMultiplier;
        _config.UpwardsForceMultiplierOfHull = GetHullProperties().UpwardsForceMultiplier;
        _config.DepthBeforeSubmerged = GetHullProperties().DepthBeforeSubmerged;
        _config.SteeringStrength = GetHullProperties().SteeringStrength;

        // A foil definition with zero mass marks the no-foil choice: it disables the Foils
        // component and leaves the foil values in the configuration as they were.
        _config.HasFoils = GetFoilProperties().Mass != 0;
        Foils foils = GetComponent<Foils>();
        foils.enabled = _config.HasFoils;
        if (_config.HasFoils)
        {
            _config.Mass += GetFoilProperties().Mass;
            _config.LinearDragMultiplierOfFoils = GetFoilProperties().LinearDragMultiplier;
            _config.AngularDragMultiplierOfFoils = GetFoilProperties().AngularDragMultiplier;
            _config.UpwardsForceMultiplierOfFoils = GetFoilProperties().UpwardsForceMultiplier;
            _config.SpeedAtFullProtrusion = GetFoilProperties().SpeedAtFullProtrusion;
            _config.SpeedBeforeLifting = GetFoilProperties().SpeedBeforeLifting;
            // Each foil point moves to the matching hull position, so the hull's FoilPoints array
            // needs at least as many entries as the Foils component has points.
            for (int i = 0; i < foils.FoilPoints.Length; i++)
            {
                foils.FoilPoints[i].transform.localPosition = GetHullProperties().FoilPoints[i];
            }
        }

        // Moves the motor's force application point to where this hull places it.
        GetComponent<Boat>().Motor.transform.localPosition = GetHullProperties().MotorForcePosition;
        _config.MaxMotorForce = GetMotorProperties().MaxForce;
        _config.MaxRequiredCurrent = GetMotorProperties().MaxCurrent;
        _config.MaxRudderAngle = GetHullProperties().MaxRuddarAngle;
        _config.PropulsiveEfficiency = GetPropellerProperties().PropulsiveEfficiency;
        _config.NominalVoltage = GetBatteryProperties().NominalVoltage;
        _config.NominalCapacity = GetBatteryProperties().NominalCapacity;
        _config.MaximumCurrent = GetBatteryProperties().MaximumCurrent;
        _config.MaximumIncomingPower = GetHullProperties().MaxIncomingPower;
        // Floating and foil point positions are taken from the hull last, after every
        // configuration value is set.
        SetFloatingPoints();
        SetFoilPoints();
    }
    
    private void SetFloatingPoints()
    {
        // Skipped while _floater is null, which holds until Awake has cached it.
        _floater?.SetFloatingPointPositions(GetHullProperties().FloatingPoints);
    }
    private void SetFoilPoints()
    {
        _foils?.SetFloatingPointPositions(GetHullProperties().FoilPoints);
    }
    /// <summary>
    /// Each call instantiates a new copy of each model under this transform, placed at local
    /// offsets from the hull definition. The foil model is the hull's FoilVisuals entry for the
    /// foil's 1-based Tier, e.g. tier 1 picks FoilVisuals[0].
    /// </summary>
    public void InstantiateVisuals()
    {
        //HULL
        _hullVisualInstance = Instantiate(GetHullProperties().Visual, transform);
        _hullVisualInstance.transform.localPosition = GetHullProperties().HullOffset;

        //FOIL
        _foilVisualInstance = Instantiate(GetHullProperties().FoilVisuals[GetFoilProperties().Tier - 1], transform);
        _foilVisualInstance.transform.localPosition = GetHullProperties().FoilOffset;


        //PROPELLER
        _propellerVisualInstance = Instantiate(GetPropellerProperties().Visual, transform);
        _propellerVisualInstance.transform.localPosition = GetHullProperties().PropellerPosition;
        _propellerVisualInstance.transform.localEulerAngles = GetHullProperties().PropellerRotation;

    }

    /// <summary>
    /// Replaces each selection index with the owner's stored value for that category, keyed by the
    /// enum name; _availableProperties must already hold the pool these indexes refer to.
    /// </summary>
    public void GetPropertiesFromPlayer(IPlayer player)
    {
        var playerProperties = player.CustomProperties;
        _hullPropertiesIndex = ReadPartIndex(playerProperties[BuildingManager.PartCategory.Hull.ToString()], BuildingManager.PartCategory.Hull, _hullPropertiesIndex);
        _hullFaringPropertiesIndex = ReadPartIndex(playerProperties[BuildingManager.PartCategory.HullFaring.ToString()], BuildingManager.PartCategory.HullFaring, _hullFaringPropertiesIndex);
        _HullMaterialPropertiesIndex = ReadPartIndex(playerProperties[BuildingManager.PartCategory.HullMaterial.ToString()], BuildingManager.PartCategory.HullMaterial, _HullMaterialPropertiesIndex);
        _foilPropertiesIndex = ReadPartIndex(playerProperties[BuildingManager.PartCategory.Foil.ToString()], BuildingManager.PartCategory.Foil, _foilPropertiesIndex);
        _motorPropertiesIndex = ReadPartIndex(playerProperties[BuildingManager.PartCategory.Motorization.ToString()], BuildingManager.PartCategory.Motorization, _motorPropertiesIndex);
        _propellerPropertiesIndex = ReadPartIndex(playerProperties[BuildingManager.PartCategory.Propeller.ToString()], BuildingManager.PartCategory.Propeller, _propellerPropertiesIndex);
        _batteryPropertiesIndex = ReadPartIndex(playerProperties[BuildingManager.PartCategory.BatteryPack.ToString()], BuildingManager.PartCategory.BatteryPack, _batteryPropertiesIndex);
    }

    /// <summary>
    /// Accepts a 0-based int inside the category's array, e.g. 2 with 4 parts stays 2. A non-int,
    /// negative or too large value, or a category absent from the pool, logs an error and keeps the
    /// current index.
    /// </summary>
    private int ReadPartIndex(object value, BuildingManager.PartCategory category, int current)
    {
        if (value is int index && _availableProperties.TryGetValue(category, out var parts) && parts != null && index >= 0 && index < parts.Length)
        {
            return index;
        }
        Debug.LogError("BoatBuilderSO/GetPropertiesFromPlayer: Invalid part index for " + category);
        return current;
    }

    /// <summary>
    /// Each getter indexes the pool with its stored index and casts the result; the dictionary
    /// indexer throws if the category is missing from the pool.
    /// </summary>
    public HullPropertiesSO GetHullProperties()
    {
        return (HullPropertiesSO)_availableProperties[BuildingManager.PartCategory.Hull][_hullPropertiesIndex];
    }
    public HullFairingPropertiesSO GetHullFairingProperties()
    {
        return (HullFairingPropertiesSO)_availableProperties[BuildingManager.PartCategory.HullFaring][_hullFaringPropertiesIndex];
    }
    public HullMaterialPropertiesSO GetHullMaterialProperties()
    {
        return (HullMaterialPropertiesSO)_availableProperties[BuildingManager.PartCategory.HullMaterial][_HullMaterialPropertiesIndex];
    }

    public FoilPropertiesSO GetFoilProperties()
    {
        return (FoilPropertiesSO)_availableProperties[BuildingManager.PartCategory.Foil][_foilPropertiesIndex];
    }
    public MotorPropertiesSO GetMotorProperties()
    {
        return (MotorPropertiesSO)_availableProperties[BuildingManager.PartCategory.Motorization][_motorPropertiesIndex];
    }
    public PropellerPropertiesSO GetPropellerProperties()
    {
        return (PropellerPropertiesSO)_availableProperties[BuildingManager.PartCategory.Propeller][_propellerPropertiesIndex];
    }
    public BatteryPropertiesSO GetBatteryProperties()
    {
        return (BatteryPropertiesSO)_availableProperties[BuildingManager.PartCategory.BatteryPack][_batteryPropertiesIndex];
    }

    /// <summary>
    /// Entry point for player-driven boats, and the order matters. The pool must be loaded before
    /// the owner's indexes are read, visuals must exist before their IOwnerInitialized children are
    /// notified, and the battery comes last.
    /// </summary>
    public void OnOwnerInitialized(IPlayer owner)
    {
        if (!_ReadFromPlayer) return;

        // The room property is expected to be a jagged int array, which the pool turns into the
        // available parts per category; without it the defaults are used and an error is logged.
        if (PhotonNetwork.CurrentRoom.CustomProperties.TryGetValue("RandomItems", out object propertyIndexArray))
        {
            int[][] PropertyIndexes = (int[][])propertyIndexArray;

            _availableProperties = _propertyPool.GetAvailableProperties(PropertyIndexes);
            //get properties passed from the room
        }
        else
        {
            _availableProperties = _propertyPool.GetDefaultProperties();
            Debug.LogError("Can not read values from room");
            //get properties set by default
        }

        GetPropertiesFromPlayer(owner);

        if (_ApplyOnAwake)
        {
            ApplyProperties();
        }

        InstantiateVisuals();

        // Forwards owner initialization only to components inside the spawned hull model; the foil
        // and propeller models are not searched.
        var onOwnerInitializedInChildren = _hullVisualInstance.GetComponentsInChildren<IOwnerInitialized>();
        foreach (var item in onOwnerInitializedInChildren)
        {
            item.OnOwnerInitialized(owner);
        }

        if (photonView.IsMine)
        {
            GetComponent<Battery>().Initialize();
        }

    }
}
