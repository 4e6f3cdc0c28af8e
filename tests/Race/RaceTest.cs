/*
 * Gives the race tests two builders: Go makes an empty object under an optional parent, and Text
 * adds a TextMeshProUGUI to such an object.
 */
using TMPro;
using UnityEngine;

/// <summary>Scene-building shorthands of this folder's tests.</summary>
public abstract class RaceTest : GameTest
{
    protected static GameObject Go(Transform parent = null)
    {
        GameObject go = new GameObject();
        go.transform.SetParent(parent);
        return go;
    }

    protected static TMP_Text Text(Transform parent = null) => Go(parent).AddComponent<TextMeshProUGUI>();
}
