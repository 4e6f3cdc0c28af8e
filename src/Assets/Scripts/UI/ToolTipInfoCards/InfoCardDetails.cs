/*
 * Serializable name, multi-line details text and sprite icon bundled together.
 */
using UnityEngine;

[System.Serializable]
public class InfoCardDetails
{
    public string _name;

    [TextArea]
    public string _details;

    public Sprite _icon;
}
