using UnityEngine;

/// <summary>
/// A set of selectable colors and the custom property key under which the chosen index is stored.
/// </summary>
[CreateAssetMenu(menuName = "Simulator/Color collection")]
public class ColorCollection : ScriptableObject
{
    public Color[] Options;

    /// <summary>
    /// Custom property key under which the chosen color index is stored and read.
    /// </summary>
    public string PropertyKey = "Color";
}
