using UnityEngine;

/// <summary>
/// A set of selectable sticker sprites and the player property key under which the chosen index is stored.
/// </summary>
[CreateAssetMenu(menuName = "Simulator/Sticker collection")]
public class StickerCollection : ScriptableObject
{
    public Sprite[] sprites;

    public string propertyKey;
}
