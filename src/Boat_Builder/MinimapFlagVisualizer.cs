using UnityEngine;

/// <summary>
/// Shows the boat's flag on the boat's minimap icon.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class MinimapFlagVisualizer : MonoBehaviour
{
    public void InitializeWithSprite(Sprite sprite)
    {
        GetComponent<MeshRenderer>().material.mainTexture = sprite.texture;
    }
}
