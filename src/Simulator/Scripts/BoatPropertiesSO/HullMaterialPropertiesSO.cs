/*
 * Asset for a hull material whose displayed mass is computed when shown: the hull selected in
 * BuildingManagerSO times MassMultiplier.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New hull material properties", menuName = "Simulator/Boat properties/Hull material")]
public class HullMaterialPropertiesSO : BoatPropertiesSO
{
    public float MassMultiplier = 1.0f;
    [SerializeField]
    private MaterialShopItem _shopItem;

    public override NamedValue[] GetProperties()
    {
        return new NamedValue[] { 
            new NamedValue("The mass of the hull using this material",
            MassMultiplier, "kg", true, (float value) =>
            {
                // The selection is cast to HullPropertiesSO; e.g. a multiplier of 1.2 on a 100 kg
                // hull shows 120.
                return ((BuildingManagerSO.Instance.GetSelectedProperty(BuildingManager.PartCategory.Hull) as HullPropertiesSO).Mass * value).ToString();
            })
        };
    }
}
