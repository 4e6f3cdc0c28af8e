using UnityEngine;

[CreateAssetMenu(fileName = "New hull properties", menuName = "Simulator/Boat properties/Hull")]
public class HullPropertiesSO : BoatPropertiesSO
{
    public float Mass = 100f;

    /// <summary>
    /// "Buoyancy"
    /// </summary>
    public float UpwardsForceMultiplier = 7f;

    /// <summary>
    /// Vector of drag coefficients for forward, side and vertical direction in open air
    /// </summary>
    public Vector3 LinearDragMultiplier = Vector3.one;

    /// <summary>
    /// Drag torque coefficient in open air
    /// </summary>
    public float AngularDragMultiplier = 1f;

    /// <summary>
    /// How deep the floating points can go before dropping below the water surface
    /// </summary>
    public float DepthBeforeSubmerged = 1f;

    public Vector3 PropellerPosition;
    public Vector3 PropellerRotation;
    public Vector3 MotorForcePosition;

    public float MaxIncomingPower = 2000f;

    public bool SupportsFoils = true;

    public float MaxRuddarAngle = 45f;
    public float SteeringStrength = 25f;

    public GameObject Visual;
    public Vector3 HullOffset;
    public GameObject[] FoilVisuals;
    public Vector3 FoilOffset;

    /// <summary>
    /// If a lower position is needed adjust the HullOffset
    /// Partly because the initial floating point methods are relative between each other
    /// </summary>
    public Vector3[] FloatingPoints;
    public Vector3[] FoilPoints;

    [SerializeField]
    private HullShopItem _shopItem;

    /// <summary>
    /// These values fill the part info card. MaxIncomingPower is divided by 1000 to show kilowatts,
    /// so 2000 displays as 2. Foil support is passed as 1 or 0, and the formatter turns that back
    /// into YES or NO.
    /// </summary>
    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            new NamedValue("Mass", Mass, "kg", true),
            new NamedValue("Resistance coefficient", LinearDragMultiplier.z, "", true),
            new NamedValue("Installed solar panel performance", MaxIncomingPower / 1000f, "kW"),
            new NamedValue("Supports foils", SupportsFoils ? 1 : 0, "", val => val == 1 ? "YES" : "NO"),
        };
    }
}
