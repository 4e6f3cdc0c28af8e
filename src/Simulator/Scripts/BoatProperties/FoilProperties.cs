/*
 * Holds foil settings: mass, lift and drag multipliers, and the lift speed range in km/h. Only
 * mass and forward resistance are listed, both flagged so that lower compares as better.
 */
using UnityEngine;

public class FoilProperties : BoatProperty
{
    public float Mass = 20f;
    public float UpwardsForceMultiplier = 7;
    public Vector3 LinearDragMultiplier = Vector3.one;
    public float AngularDragMultiplier = 1;
    public float SpeedAtFullProtrusion = 50;
    public float SpeedBeforeLifting = 17;
    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            new NamedValue("Total mass", Mass, "kg", true),
            new NamedValue("Total resistance Coefficient", LinearDragMultiplier.z, "", true),
        };
    }
}
