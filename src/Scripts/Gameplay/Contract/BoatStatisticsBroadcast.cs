using UnityEngine;

/// <summary>
/// Publishes the local boat's battery level to its owner whenever the rounded percentage changes
/// </summary>
public class BoatStatisticsBroadcast : MonoBehaviour, IOwnerInitialized
{
    private IPlayer _owner;
    private Battery _battery;
    /// <summary>
    /// Starts at -1 so the first reading in the 0 to 100 range is always sent.
    /// </summary>
    private int _lastBatteryPercentage = -1;

    public void OnOwnerInitialized(IPlayer owner)
    {
        _owner = owner;
        _battery = GetComponentInChildren<Battery>();
    }

    private void Update()
    {
        if (_owner == null || !_owner.IsLocal || _battery == null)
        {
            return;
        }

        // Publishes only when the rounded value changes. For example, 0.456 and 0.461 both give
        // 46, which is sent once.
        int batteryPercentage = Mathf.RoundToInt(_battery.CapacityRate * 100f);

        if (_lastBatteryPercentage != batteryPercentage)
        {
            _owner.SetBatteryPercentage(batteryPercentage);
            _lastBatteryPercentage = batteryPercentage;
        }
    }
}
