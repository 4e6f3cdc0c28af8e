/*
 * Hull material part whose displayed mass is the selected hull's mass times MassMultiplier.
 */
using UnityEngine;

public class HullMaterialProperties : BoatProperty
{
    public float MassMultiplier = 1.0f;

    public override NamedValue[] GetProperties()
    {
        // The delegate looks up the selected hull through BuildingManager each time the text is
        // built, so the shown mass follows the hull selection.
        return new NamedValue[] {
            new NamedValue("The mass of the hull using this material",
            MassMultiplier, "kg", true, (float value) =>
            {
                return (
                (BuildingManager.Instance.GetSelectedProperty(BuildingManager.PartCategory.Hull) as HullProperties).Mass * value).ToString();
            })
        };
    }
}
