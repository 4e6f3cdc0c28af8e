/*
 * A UI Graphic that builds no geometry, so it draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Touchable : Graphic
{
    protected override void UpdateGeometry()
    {
    }
}
