/*
 * Base for selectable boat parts, where sibling parts under one parent exclude each other.
 * Enabling one, even in edit mode, deactivates the other BoatProperty objects found under the same
 * parent and then calls AfterEnable for part-specific setup.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class BoatProperty : MonoBehaviour
{
    public int Tier = 1;
    public int Price;
    public InfoCardAsset _infoCardAsset;

    public abstract NamedValue[] GetProperties();
    private void OnEnable()
    {
        foreach (var property in transform.parent.GetComponentsInChildren<BoatProperty>())
        {
            if (property.gameObject != this.gameObject)
            {
                // A shared tier is logged as an error, but the other part is still deactivated.
                if(property.Tier == Tier)
                    Debug.LogError("BoatProperty/OnEnable: " + property.name + " and " + name + " has the same tier");
                property.gameObject.SetActive(false);
            }
                
        }
        AfterEnable();
    }
    protected virtual void AfterEnable() { }
}
