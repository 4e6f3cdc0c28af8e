/*
 * Hull fairing part that carries drag multipliers and shows how much it cuts the forward
 * resistance.
 */
using UnityEngine;

public class HullFaringProperties : BoatProperty
{
    public Vector3 LinearDragMultiplier = Vector3.one;
    public float AngularDragMultiplier = 1;

    public override NamedValue[] GetProperties()
    {
        // A forward multiplier of 0.85 shows as 15 %, and values above 1 show a negative cut.
        return new NamedValue[]
        {
            new NamedValue("This option reduces the resistance coefficient of the hull by", Mathf.RoundToInt((1 - LinearDragMultiplier.z) * 100), "%"),
        };
    }
}
