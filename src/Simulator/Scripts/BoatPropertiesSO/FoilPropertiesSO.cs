using UnityEngine;

[CreateAssetMenu(fileName = "New foil properties", menuName = "Simulator/Boat properties/Foil")]
public class FoilPropertiesSO : BoatPropertiesSO
{
    public float Mass = 20f;
    public float UpwardsForceMultiplier = 7;
    public Vector3 LinearDragMultiplier = Vector3.one;
    public float AngularDragMultiplier = 1;
    /// <summary>
    /// Speed at full existing (km/h)
    /// </summary>
    public float SpeedAtFullProtrusion = 50;
    /// <summary>
    /// Minimum speed required to achieve maximum depth (km/h)
    /// </summary>
    public float SpeedBeforeLifting = 17;
    [SerializeField]
    private FoilShopItem _shopItem;

    /// <summary>
    /// Only mass and z drag are listed. The speeds are km/h, and ÷3.6 gives m/s, e.g. 50 → about
    /// 13.9.
    /// </summary>
    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            new NamedValue("Total mass", Mass, "kg", true),
            new NamedValue("Total resistance Coefficient", LinearDragMultiplier.z, "", true),
        };
    }
}
