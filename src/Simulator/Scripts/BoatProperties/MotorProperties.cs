/*
 * Motor part listing mass, thrust and current limits; the voltage shown is a fixed 48, and mass
 * and current are flagged so that lower compares as better.
 */
using UnityEngine;

public class MotorProperties : BoatProperty
{

    public float Mass = 2f;
    public float MaxForce = 1000;
    public float MaxCurrent = 140;

    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            new NamedValue("Nominal voltage", 48, "V"),
            new NamedValue("Maximum current consumption", MaxCurrent, "A", true),
            new NamedValue("Maximum thrust", MaxForce, "N"),
            new NamedValue("Mass", Mass, "kg", true)
        };
    }
}
