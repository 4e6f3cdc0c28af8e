/*
 * Holds editable battery parameters and lists them for display, converting the stored capacity
 * from joules to kWh.
 */
using UnityEngine;

public class BatteryProperties : BoatProperty
{

    public float NominalVoltage = 48f;
    public float NominalCapacity = 2000f;
    public float MaximumCurrent = 2000f;
    public float Mass = 2f;
    public int NumberOfCellsInParalel = 10;
    public int NumberOfCellsInSeries = 12;

    public override NamedValue[] GetProperties()
    {
        // The capacity is divided by 3.6e6, the number of joules in one kWh; only Mass is flagged
        // so that a lower value compares as better.
        return new NamedValue[]
        {
            new NamedValue("Nominal voltage", NominalVoltage, "V"),
            new NamedValue("Nominal capacity", NominalCapacity / 3.6e6f, "kWh"),
            new NamedValue("Maximal current", MaximumCurrent, "A"),
            new NamedValue("Number of cells in paralel", NumberOfCellsInParalel, ""),
            new NamedValue("Number of cells in series", NumberOfCellsInSeries, ""),
            new NamedValue("Mass", Mass, "kg", true)
        };
    }

    /// <summary>
    /// Multiplies the capacity by 3.6e6, so a value typed in kWh displays back unchanged; each run
    /// multiplies again.
    /// </summary>
    [ContextMenu("Capacity to Watt")]
    public void ExchangeCapacityWatt()
    {
        NominalCapacity = NominalCapacity * 3.6e6f;
    }
}
