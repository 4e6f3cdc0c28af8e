/*
 * Asset for a hull fairing that holds drag multipliers and a shop item, and shows the percentage
 * it cuts from forward resistance.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New hull fairing properties", menuName = "Simulator/Boat properties/Hull fairing")]
public class HullFairingPropertiesSO : BoatPropertiesSO
{
    public Vector3 LinearDragMultiplier = Vector3.one;
    public float AngularDragMultiplier = 1;
    [SerializeField]
    private FairingShopItem _shopItem;

    public override NamedValue[] GetProperties()
    {
        // A forward multiplier of 0.8 shows as 20 %, and values above 1 show a negative cut.
        return new NamedValue[]
        {
            new NamedValue("Reduces the hull resistance by", Mathf.RoundToInt((1 - LinearDragMultiplier.z) * 100), "%"),
        };
    }
}
