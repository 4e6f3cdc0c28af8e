/*
 * Propeller part whose efficiency fraction (0..1) is shown as a percentage, e.g. 0.85 shows as 85.
 */
using UnityEngine;

public class PropellerProperties : BoatProperty
{
    [Range(0, 1)]
    public float PropulsiveEfficiency = 1f;

    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {    
            new NamedValue("Propulsive efficiency", PropulsiveEfficiency*100, "%"),
        };
    }
}
