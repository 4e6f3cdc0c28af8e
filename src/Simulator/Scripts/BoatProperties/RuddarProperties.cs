/*
 * Rudder part holding the maximum angle and the steering strength; only the angle, in degrees, is
 * listed.
 */
using UnityEngine;

public class RuddarProperties : BoatProperty
{

    public float MaxRuddarAngle = 30f;
    public float SteeringStrength = 10;
    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {    
            new NamedValue("Max ruddar angle", MaxRuddarAngle, "°"),
        };
    }
}
