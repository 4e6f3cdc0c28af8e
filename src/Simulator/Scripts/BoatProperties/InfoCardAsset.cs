/*
 * Asset holding the name, description, details text and icon shown on an info card.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Simulator/Info card")]
[System.Serializable]
public class InfoCardAsset : ScriptableObject
{
    public string _name;
    public string _description;
    [TextArea]
    public string _details;
    public Sprite _icon;
}
