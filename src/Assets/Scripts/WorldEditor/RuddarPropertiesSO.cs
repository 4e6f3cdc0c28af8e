/*
 * Ruddar asset storing MaxRuddarAngle and SteeringStrength; GetProperties reports only the angle,
 * in degrees.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New ruddar properties", menuName = "Simulator/Boat properties/Ruddar")]
public class RuddarPropertiesSO : BoatPropertiesSO
{
    public float MaxRuddarAngle = 45f;
    public float SteeringStrength = 25f;

    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            new NamedValue("Max ruddar angle", MaxRuddarAngle, "°"),
        };
    }
}
