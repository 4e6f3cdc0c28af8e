/*
 * Propeller asset with a visual prefab and a propulsive efficiency limited to 0–1 in the
 * inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New propeller properties", menuName = "Simulator/Boat properties/Propeller")]
public class PropellerPropertiesSO : BoatPropertiesSO
{
    [Range(0f, 1f)]
    public float PropulsiveEfficiency = 1f;
    public GameObject Visual;

    [SerializeField]
    private PropellerShopItem _shopItem;

    public override NamedValue[] GetProperties()
    {
        // Stored as a fraction and shown as a percentage: 0.85 is reported as 85 %.
        return new NamedValue[]
        {
            new NamedValue("Propulsive efficiency", PropulsiveEfficiency * 100, "%"),
        };
    }
}
