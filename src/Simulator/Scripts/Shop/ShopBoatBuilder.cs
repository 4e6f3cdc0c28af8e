/*
 * Turns a set of chosen shop items into the boat's BoatConfiguration and preview. SetBoat resolves
 * the saved part names into items, writes the combined physics values into the configuration, then
 * shows every item in the preview. UpdateSingleItem swaps one item and recomputes. The item fields
 * are the shared state: ApplyProperties recalculates from all of them, so they must be filled
 * before it runs, and OnConfigChanged listeners receive the configuration after each
 * recalculation, or null after a reset.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

public class ShopBoatBuilder : MonoBehaviourPun, IOwnerInitialized
{
    /// <summary>
    /// Source of the hull and of the parts that do not depend on the hull; hull-specific parts are
    /// looked up on the chosen hull instead.
    /// </summary>
    [SerializeField] private ShopInventory _inventory;

    /// <summary>
    /// These fields hold the current selection; the inspector values are replaced once SetBoat or
    /// UpdateSingleItem runs.
    /// </summary>
    [Header("Editor properties")] [SerializeField]
    [ShopItemProperty(ShopItemCategory.Hull)]
    private HullShopItem _hullItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.HullFairing)]
    private FairingShopItem _hullFairingItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.Material)]
    private MaterialShopItem _hullMaterialItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.Foil)]
    private FoilShopItem _foilItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.SolarPanel)]
    private SolarPanelShopItem _solarPanelItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.Motor)]
    private MotorShopItem _motorItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.Propeller)]
    private PropellerShopItem _propellerItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.Battery)]
    private BatteryShopItem _batteryItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.Flag)]
    private FlagShopItem _flagItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.Gadget)]
    private GadgetShopItem _gadgetItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.Suit)]
    private SuitShopItem _suitItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.Helmet)]
    private HelmetShopItem _helmetItem;

    [SerializeField] [ShopItemProperty(ShopItemCategory.Color)]
    private ColorShopItem _colorItem;

    private BoatConfiguration _config;
    private ShopPreview _preview;
    private Floater _floater;
    private Foils _foils;
    private Rigidbody _rigidbody;

    public UnityEvent<BoatConfiguration> OnConfigChanged;


    /// <summary>
    /// Components come from this same GameObject; _floater and _foils are reused later by
    /// SetFloatingPoints and SetFoilPoints.
    /// </summary>
    private void Awake()
    {
        _config = GetComponent<BoatConfiguration>();
        _preview = GetComponent<ShopPreview>();
        _floater = GetComponent<Floater>();
        _foils = GetComponent<Foils>();
        _rigidbody = GetComponent<Rigidbody>();
    }

    public void OnOwnerInitialized(IPlayer owner)
    {
        SetBoat(owner.GetBoatData());

        // Every client builds the boat above, but only the owning client runs this branch.
        if (photonView.IsMine)
        {
            // This doesn't really fit here, but it's the simplest place to initialize the battery for now
            GetComponent<Battery>().Initialize();
        }
    }

    public void SetBoat(BoatData boat)
    {
        // Order matters here: ApplyProperties and ShowBoatPerItem read the item fields that
        // InitializeProperties fills.
        InitializeProperties(boat);
        ApplyProperties();
        ShowBoatPerItem();
    }

    public void ResetConfig()
    {
        _config.ResetValues();
        // Listeners get null here, not the reset configuration, so they must handle a null
        // argument.
        OnConfigChanged?.Invoke(null);
    }

    public void UpdateSingleItem(ShopItem item)
    {
        // The item's own category picks the field, and the as cast leaves that field null if the
        // object's type does not match the category.
        var category = item.GetCategory();
        switch (category)
        {
            case ShopItemCategory.Hull:
                _hullItem = item as HullShopItem;
                break;
            case ShopItemCategory.HullFairing:
                _hullFairingItem = item as FairingShopItem;
                break;
            case ShopItemCategory.Material:
                _hullMaterialItem = item as MaterialShopItem;
                break;
            case ShopItemCategory.Foil:
                _foilItem = item as FoilShopItem;
                break;
            case ShopItemCategory.SolarPanel:
                _solarPanelItem = item as SolarPanelShopItem;
                break;
            case ShopItemCategory.Motor:
                _motorItem = item as MotorShopItem;
                break;
            case ShopItemCategory.Propeller:
                _propellerItem = item as PropellerShopItem;
                break;
            case ShopItemCategory.Battery:
                _batteryItem = item as BatteryShopItem;
                break;
            case ShopItemCategory.Flag:
                _flagItem = item as FlagShopItem;
                break;
            case ShopItemCategory.Gadget:
                _gadgetItem = item as GadgetShopItem;
                break;
            case ShopItemCategory.Suit:
                _suitItem = item as SuitShopItem;
                break;
            case ShopItemCategory.Helmet:
                _helmetItem = item as HelmetShopItem;
                break;
            case ShopItemCategory.Color:
                _colorItem = item as ColorShopItem;
                break;
            default:
                Debug.LogError("Unsupported part category: " + category);
                // Returning here skips the preview and the recalculation, so an unsupported item
                // changes nothing.
                return;
        }

        // Only one field changes: choosing a new hull keeps the current fairing, material, foil
        // and solar panel items, and ApplyProperties then combines them with the new hull's
        // values.
        _preview.ShowItem(item);

        ApplyProperties();
    }

    private void InitializeProperties(BoatData boat)
    {
        // The hull is resolved first because the next four parts are looked up in its own lists; a
        // name that is missing from those lists gives null.
        _hullItem = _inventory.GetHullByName(boat.Hull);
        _hullFairingItem = _hullItem.GetFairingByName(boat.HullFairing);
        _hullMaterialItem = _hullItem.GetMaterialByName(boat.Material);
        _foilItem = _hullItem.GetFoilByName(boat.Foil);
        _solarPanelItem = _hullItem.GetSolarPanelByName(boat.SolarPanel);
        _motorItem = _inventory.GetMotorByName(boat.Motor);
        _propellerItem = _inventory.GetPropellerByName(boat.Propeller);
        _batteryItem = _inventory.GetBatteryByName(boat.Battery);
        _flagItem = _inventory.GetFlagByName(boat.Flag);
        _gadgetItem = _inventory.GetGadgetByName(boat.Gadget);
        _suitItem = _inventory.GetSuitByName(boat.Suit);
        _helmetItem = _inventory.GetHelmetByName(boat.Helmet);
        _colorItem = _inventory.GetColorByName(boat.Color);
    }

    public void ShowBoatPerItem()
    {
        // Sends all thirteen selected items to the preview, hull first.
        _preview.ShowItem(_hullItem);
        _preview.ShowItem(_hullFairingItem);
        _preview.ShowItem(_hullMaterialItem);
        _preview.ShowItem(_foilItem);
        _preview.ShowItem(_solarPanelItem);
        _preview.ShowItem(_motorItem);
        _preview.ShowItem(_propellerItem);
        _preview.ShowItem(_batteryItem);
        _preview.ShowItem(_flagItem);
        _preview.ShowItem(_gadgetItem);
        _preview.ShowItem(_suitItem);
        _preview.ShowItem(_helmetItem);
        _preview.ShowItem(_colorItem);
    }

    public void ApplyProperties()
    {
        // Every call rebuilds the configuration from the current items, so the hull, fairing,
        // material, foil, solar panel, motor, propeller and battery items must all be non-null.
        _config.HullDesignName = _hullItem.DisplayName;
        // Only the hull's mass is scaled by the material. For example, a 100 kg hull with
        // multiplier 0.8, a 2 kg motor, a 10 kg battery and a 5 kg solar panel give 80 + 17 = 97
        // kg; a foil mass is added below.
        _config.Mass = _hullItem.Mass * _hullMaterialItem.MassMultiplier + _motorItem.Mass + _batteryItem.Mass +
                       _solarPanelItem.Mass;

        // Drag is the per-axis product of the hull and fairing multipliers, so a hull of (1, 1, 2)
        // and a fairing of (1, 1, 0.5) give (1, 1, 1).
        var linearDrag = Vector3.zero;
        linearDrag.x = _hullItem.LinearDragMultiplier.x * _hullFairingItem.LinearDragMultiplier.x;
        linearDrag.y = _hullItem.LinearDragMultiplier.y * _hullFairingItem.LinearDragMultiplier.y;
        linearDrag.z = _hullItem.LinearDragMultiplier.z * _hullFairingItem.LinearDragMultiplier.z;
        _config.LinearDragMultiplierOfHull = linearDrag;
        _config.AngularDragMultiplierOfHull = _hullItem.AngularDragMultiplier * _hullFairingItem.AngularDragMultiplier;
        _config.UpwardsForceMultiplierOfHull = _hullItem.UpwardsForceMultiplier;
        _config.DepthBeforeSubmerged = _hullItem.DepthBeforeSubmerged;
        _config.SteeringStrength = _hullItem.SteeringStrength;

        // A foil item with zero mass counts as no foils: its drag, lift and speed values are then
        // not copied, and the Foils component is disabled.
        _config.HasFoils = _foilItem.Mass != 0;
        if (_config.HasFoils)
        {
            _config.Mass += _foilItem.Mass;
            _config.LinearDragMultiplierOfFoils = _foilItem.LinearDragMultiplier;
            _config.AngularDragMultiplierOfFoils = _foilItem.AngularDragMultiplier;
            _config.UpwardsForceMultiplierOfFoils = _foilItem.UpwardsForceMultiplier;
            _config.SpeedAtFullProtrusion = _foilItem.SpeedAtFullProtrusion;
            _config.SpeedBeforeLifting = _foilItem.SpeedBeforeLifting;

            if (TryGetComponent<Foils>(out var foils))
            {
                foils.enabled = _config.HasFoils;
                // Foil point i takes the hull's FoilPoints[i], so the hull array must have at
                // least as many entries as the Foils component has points.
                for (var i = 0; i < foils.FoilPoints.Length; i++)
                {
                    foils.FoilPoints[i].transform.localPosition = _hullItem.FoilPoints[i];
                }
            }
        }
        else if (TryGetComponent<Foils>(out var noFoils))
        {
            noFoils.enabled = false;
        }

        if (TryGetComponent<Boat>(out var boat))
        {
            boat.Motor.transform.localPosition = _hullItem.MotorForcePosition;
        }

        _config.MaxMotorForce = _motorItem.MaxForce;
        _config.MaxRequiredCurrent = _motorItem.MaxCurrent;
        _config.MaxRudderAngle = _hullItem.MaxRuddarAngle;
        _config.PropulsiveEfficiency = _propellerItem.PropulsiveEfficiency;

        _config.NominalVoltage = _batteryItem.NominalVoltage;
        _config.NominalCapacity = _batteryItem.NominalCapacity;
        _config.MaximumCurrent = _batteryItem.MaximumCurrent;
        _config.MaximumIncomingPower = _solarPanelItem.MaxIncomingPower;

        // The floating and foil point arrays are pushed even when the boat has no foils; only the
        // enabled state set above differs.
        SetFloatingPoints();
        SetFoilPoints();

        // This fires after every field is written, so listeners see a complete configuration.
        OnConfigChanged?.Invoke(_config);
    }

    private void SetFloatingPoints()
    {
        _floater?.SetFloatingPointPositions(_hullItem.FloatingPoints);
    }

    private void SetFoilPoints()
    {
        _foils?.SetFloatingPointPositions(_hullItem.FoilPoints);
    }

    /// <summary>
    /// Sets the center of mass of the boat, and places the floating position to correct for this.
    /// </summary>
    private void SetCenterOfMass()
    {
        // Averages the y values of the floating points, so heights of 0.2 and 0.4 give 0.3.
        var averageHeightStern = 0f;
        foreach (var vertex in _hullItem.FloatingPoints)
        {
            averageHeightStern += vertex.y;
        }

        averageHeightStern /= _hullItem.FloatingPoints.Length;

        // Averages the z values of the foil points; together the two averages form (0, average y,
        // average z).
        var averageFoilDepth = 0f;
        foreach (var vertex in _hullItem.FoilPoints)
        {
            averageFoilDepth += vertex.z;
        }

        averageFoilDepth /= _hullItem.FoilPoints.Length;

        var newCenterOfMass = new Vector3(0, averageHeightStern, averageFoilDepth);
        _rigidbody.centerOfMass = newCenterOfMass;
    }
}
