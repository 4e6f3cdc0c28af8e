/*
 * Asset form of the battery part data with a linked shop item; it lists voltage, capacity in kWh,
 * current and mass, and leaves out the stored cell counts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New battery properties", menuName = "Simulator/Boat properties/Battery")]
public class BatteryPropertiesSO : BoatPropertiesSO
{
    public float NominalVoltage = 48f;
    public float NominalCapacity = 2000f;
    public float MaximumCurrent = 2000f;
    public float Mass = 2f;
    public int NumberOfCellsInParalel = 10;
    public int NumberOfCellsInSeries = 12;
    [SerializeField]
    private BatteryShopItem _shopItem;

    public override NamedValue[] GetProperties()
    {
        // The capacity, stored in joules, is divided by 3.6e6 to show kWh.
        return new NamedValue[]
        {
            new NamedValue("Nominal voltage", NominalVoltage, "V"),
            new NamedValue("Nominal capacity", NominalCapacity / 3.6e6f, "kWh"),
            new NamedValue("Maximal current", MaximumCurrent, "A"),
            new NamedValue("Mass", Mass, "kg", true)
        };
    }

    /// <summary>
    /// Multiplies the capacity by 3.6e6, so a value typed in kWh becomes joules; each run
    /// multiplies again.
    /// </summary>
    [ContextMenu("Capacity to Watt")]
    public void ExchangeCapacityWatt()
    {
        NominalCapacity = NominalCapacity * 3.6e6f;
    }
}
