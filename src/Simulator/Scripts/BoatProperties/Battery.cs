/*
 * Models a battery as stored energy: sunlight refills it each physics step, and callers drain it
 * as current (Discharge) or as a direct energy amount (TryDischargePower). Initialize must run
 * first, because it reads the limits from BoatConfiguration and fills the battery; until then
 * FixedUpdate does nothing. A current draw that cannot be covered switches the battery into
 * recharging, and Discharge returns zero until charging lifts the fill fraction above
 * _rechargeAmount.
 */
using UnityEngine;

public class Battery : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The percentage of capacity that need to be recharged before using the battery again")]
    private float _rechargeAmount = 0.03f;
    [SerializeField]
    private AudioClip _emptySound;

    private BoatConfiguration _config;
    private float _capacity;
    /// <summary>
    /// Multiplies incoming solar power and stays 1 when no Sun instance exists at Start.
    /// </summary>
    private float _sunPowerEfficiency = 1;
    /// <summary>
    /// Set by Discharge when a draw would empty the battery, and cleared by Charge.
    /// </summary>
    private bool _recharging;

    public float RemainingCapacity
    {
        get
        {
            return _capacity;
        }
    }
    public float CapacityRate
    {
        get
        {
            return _capacity / _config.NominalCapacity;
        }
    }
    public bool Recharging
    {
        get
        {
            return _recharging;
        }
    }

    void Start()
    {
        if (Sun.Instance != null)
        {
            _sunPowerEfficiency = Sun.Instance.Strength;
        }
    }
    void FixedUpdate()
    {
        if (_config == null)
            return;
        var incomingElecticalPower = _config.MaximumIncomingPower * _sunPowerEfficiency;
        // Turns power into energy for this step: power times fixedDeltaTime.
        Charge(incomingElecticalPower * Time.fixedDeltaTime);
    }

    public void Initialize()
    {
        _config = GetComponent<BoatConfiguration>();
        _capacity = _config.NominalCapacity;
    }
    /// <summary>
    /// Add capacity to the battery
    /// </summary>
    /// <param name="amount">Add capacity (J)</param>
    public void Charge(float amount)
    {
        if (!enabled)
            return;
        _capacity += amount;
        if (_capacity > _config.NominalCapacity)
            _capacity = _config.NominalCapacity;
        // Recharging ends only once the fill fraction is strictly above _rechargeAmount.
        if (_recharging && CapacityRate > _rechargeAmount)
        {
            _recharging = false;
            return;
        }
    }
    /// <summary>
    /// Discharge the battery
    /// </summary>
    /// <param name="requiredI">Required current</param>
    /// <param name="deltaTime">Time frame</param>
    /// <returns>The current that was discharged from battery</returns>
    public float Discharge(float requiredI, float deltaTime)
    {
        if (!enabled)
            return 0;
        if (_recharging || _config == null)
            return 0;
        // The request is capped at MaximumCurrent, then the energy cost is current × voltage ×
        // time, e.g. 100 A at 48 V for 0.02 s costs 96.
        requiredI = Mathf.Min(requiredI, _config.MaximumCurrent);
        var requiredCapacity = requiredI * _config.NominalVoltage * deltaTime;
        // A draw that would use up all remaining capacity takes nothing, switches to recharging
        // and plays the empty sound.
        if (requiredCapacity < _capacity)
        {
            _capacity -= requiredCapacity;
            return requiredI;
        }
        else
        {
            _recharging = true;
            AudioManager.PlaySoundEffect(_emptySound, 1);
            return 0;
        }
    }
    /// <summary>
    /// Discharging the battery if there is enough remaining capacity
    /// </summary>
    /// <param name="powerToDischarge">(W)</param>
    /// <param name="minRemainingPercentage"></param>
    /// <param name="minPowerToDischarge">(W)</param>
    /// <returns>Ratio of the requested capacity that was successfuly discharged</returns>
    public float TryDischargePower(float powerToDischarge, float minRemainingPercentage, float minPowerToDischarge)
    {
        if (!enabled)
            return 0;
        // Only energy above a reserve of minRemainingPercentage × NominalCapacity is available, so
        // the percentage is a fraction here too.
        var maximumDischargablePower = _capacity - _config.NominalCapacity * minRemainingPercentage;
        if (maximumDischargablePower > powerToDischarge)
        {
            _capacity -= powerToDischarge;
            return 1;
        }
        else if (maximumDischargablePower > minPowerToDischarge)
        {
            float discharge = maximumDischargablePower / powerToDischarge;
            _capacity -= maximumDischargablePower;
            return discharge;
        }
        else
            return 0;
        
    }
}
