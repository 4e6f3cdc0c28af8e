/*
 * Keeps six property bars in step with the boat builder. Bar ranges come from the shop inventory's
 * minimum and maximum values when the panel wakes. Each configuration change previews new values,
 * and ConfirmValues fixes them on the bars. Awake reads ShopManager.Instance, so ShopManager's
 * Awake must run first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopStatisticsPanel : MonoBehaviour
{
    [SerializeField] private ShopBoatBuilder _boatBuilder;
    [SerializeField] private TMP_Text _hullDesignText;

    [SerializeField] private ShopPropertyBar _hydrodyncamicsBar;
    [SerializeField] private ShopPropertyBar _solarPanelsBar;
    [SerializeField] private ShopPropertyBar _batteryCapacityBar;
    [SerializeField] private ShopPropertyBar _batteryCurrentBar;
    [SerializeField] private ShopPropertyBar _massBar;
    [SerializeField] private ShopPropertyBar _maxThrustBar;

    [SerializeField] private Gradient _colorGradient;
    [SerializeField] private float _animationTime;
    [SerializeField] private bool _animateColors;

    [SerializeField] private float _hullHydrodynamicsWeight = 2;
    [SerializeField] private float _foilHydrodynamicsWeight = 1;

    private void Awake()
    {
        _boatBuilder.OnConfigChanged.AddListener(OnConfigChanged);

        ShopInventory inventory = ShopManager.Instance.Inventory;
        // The hydrodynamics range runs from 0 to an inventory maximum built with the same hull and
        // foil weights that OnConfigChanged uses.
        _hydrodyncamicsBar.Initialize(
            0,
            inventory.GetMaxHydrodynamics(_hullHydrodynamicsWeight, _foilHydrodynamicsWeight),
            0,
            _animationTime,
            _colorGradient,
            _animateColors);
        
        _solarPanelsBar.Initialize(inventory.GetMinSolarPower(), inventory.GetMaxSolarPower(), 0, _animationTime, _colorGradient, _animateColors);
        _batteryCapacityBar.Initialize(inventory.GetMinBatteryCapacity(), inventory.GetMaxBatteryCapacity(), 0, _animationTime, _colorGradient, _animateColors);
        _batteryCurrentBar.Initialize(inventory.GetMinBatteryCurrent(), inventory.GetMaxBatteryCurrent(), 0, _animationTime, _colorGradient, _animateColors);
        _massBar.Initialize(inventory.GetMinMass(), inventory.GetMaxMass(), 0, _animationTime, _colorGradient, _animateColors);
        _maxThrustBar.Initialize(inventory.GetMinThrust(), inventory.GetMaxThrust(), 0, _animationTime, _colorGradient, _animateColors);
    }

    public void ConfirmValues()
    {
        _hydrodyncamicsBar.ConfirmValue();
        _solarPanelsBar.ConfirmValue();
        _batteryCapacityBar.ConfirmValue();
        _batteryCurrentBar.ConfirmValue();
        _massBar.ConfirmValue();
        _maxThrustBar.ConfirmValue();
    }

    private void OnConfigChanged(BoatConfiguration config)
    {
        if (config == null)
        {
            // A null configuration sends every bar to its minimum and leaves the hull design text
            // unchanged.
            _hydrodyncamicsBar.PreviewValue(_hydrodyncamicsBar.GetMinValue());
            _solarPanelsBar.PreviewValue(_solarPanelsBar.GetMinValue());
            _batteryCapacityBar.PreviewValue(_batteryCapacityBar.GetMinValue());
            _batteryCurrentBar.PreviewValue(_batteryCurrentBar.GetMinValue());
            _massBar.PreviewValue(_massBar.GetMinValue());
            _maxThrustBar.PreviewValue(_maxThrustBar.GetMinValue());
        }
        else
        {
            _hullDesignText.text = config.HullDesignName;

            // Only the z component of drag counts. More drag gives a lower bar: the maximum minus
            // the average of the weighted hull and foil drag. For example, with a maximum of 4,
            // hull z 1.5 × 2 = 3 and foil z 1 × 1 = 1 give 4 − 2 = 2. Without foils the foil term
            // is the bar maximum, so the same hull gives 4 − 3.5 = 0.5.
            float foilDragWeighted = config.HasFoils ? config.LinearDragMultiplierOfFoils.z * _foilHydrodynamicsWeight : _hydrodyncamicsBar.GetMaxValue();
            _hydrodyncamicsBar.PreviewValue(_hydrodyncamicsBar.GetMaxValue() - (config.LinearDragMultiplierOfHull.z * _hullHydrodynamicsWeight + foilDragWeighted) / 2);

            _solarPanelsBar.PreviewValue(config.MaximumIncomingPower);
            _batteryCapacityBar.PreviewValue(config.NominalCapacity);
            _batteryCurrentBar.PreviewValue(config.MaximumCurrent);
            _massBar.PreviewValue(config.Mass);
            _maxThrustBar.PreviewValue(config.EffectiveMotorForce);
        }
    }
}
