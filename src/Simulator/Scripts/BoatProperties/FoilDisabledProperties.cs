/*
 * Stands for the no-foil choice and shows zero mass and zero resistance for comparison.
 */
using UnityEngine;

public class FoilDisabledProperties : BoatProperty
{
    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            new NamedValue("Mass", 0, "kg", true),
            new NamedValue("Resistance coefficient", 0f, "", true),
        };
    }
}
