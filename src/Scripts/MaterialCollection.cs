/*
 * Material array asset, created from the Simulator menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Simulator/Material collection")]
public class MaterialCollection : ScriptableObject
{
    public Material[] materials;
}
