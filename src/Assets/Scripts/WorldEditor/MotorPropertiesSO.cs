/*
 * Motor asset holding mass, maximum thrust and maximum current, which GetProperties turns into
 * labelled, unit-tagged display values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New motor properties", menuName = "Simulator/Boat properties/Motor")]
public class MotorPropertiesSO : BoatPropertiesSO
{
    public float Mass = 2f;
    public float MaxForce = 1000f;
    public float MaxCurrent = 140f;

    [SerializeField]
    private MotorShopItem _shopItem;

    public override NamedValue[] GetProperties()
    {
        // Nominal voltage is a fixed 48 V literal rather than a field, so every motor asset
        // reports the same voltage.
        return new NamedValue[]
        {
            new NamedValue("Nominal voltage", 48f, "V"),
            new NamedValue("Maximum current demand", MaxCurrent, "A", true),
            new NamedValue("Maximum thrust", MaxForce, "N"),
            new NamedValue("Mass", Mass, "kg", true),
        };
    }
}
