/*
 * Hull part holding mass, buoyancy, drag and solar-input settings, plus anchor transforms for this
 * hull shape. When BoatProperty enables the hull, AfterEnable moves the shared propeller, motor
 * and foil-point objects onto those anchors, so the same objects fit whichever hull is active.
 */
using UnityEngine;

public class HullProperties : BoatProperty
{

    public float Mass = 100f;
    public float UpwardsForceMultiplier = 7;
    public Vector3 LinearDragMultiplier = Vector3.one;
    public float AngularDragMultiplier = 1;
    public float DepthBeforeSubmerged = 1;
    /// <summary>
    /// Watts, shown divided by 1000 as kW.
    /// </summary>
    public float MaxIncomingPower = 2000;
    public bool SupportsFoils = true;

    public Transform PropellerPosition;
    public Transform PropellerOptions;
    public Transform MotorForcePosition;
    public Transform MotorComponent;
    public GameObject[] FoilVisuals;
    
    public Transform[] FoilPoints;
    public Transform[] FoilPointPositions;
    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            new NamedValue("Mass", Mass, "kg", true),
            new NamedValue("Resistance coefficient", LinearDragMultiplier.z, "", true),
            new NamedValue("Installed solar panel performance", MaxIncomingPower / 1000, "kW"),
            new NamedValue("Supports foils", SupportsFoils ? 1: 0, "", delegate(float value){
                return value == 1 ? "YES": "NO";
                })
        };
    }

    protected override void AfterEnable()
    {
        // Propeller options copy position, local rotation and local scale from the anchor, while
        // the motor copies only its position.
        PropellerOptions.position = PropellerPosition.position;
        PropellerOptions.localRotation = PropellerPosition.localRotation;
        PropellerOptions.localScale = PropellerPosition.localScale;
        MotorComponent.position = MotorForcePosition.position;
        // Foil points pair with their positions by index, so a length mismatch logs an error and
        // moves no foil point.
        if (FoilPoints.Length != FoilPointPositions.Length)
        {
            Debug.LogError("HullProperties/AfterEnable: Foil positions are not set up correctly");
            return;
        }
        for (int i = 0; i < FoilPointPositions.Length; i++)
        {
            FoilPoints[i].position = FoilPointPositions[i].position;
        }
    }
}
