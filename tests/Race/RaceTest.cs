using TMPro;
using UnityEngine;

/// <summary>Scene-building shorthands of this folder's tests.</summary>
public abstract class RaceTest : GameTest
{
    /// <summary>A script on a new object, its serialized fields (name, value, ...) set before Awake, as a scene file does.</summary>
    protected static T Add<T>(params object[] fields) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(component, (string)fields[i], fields[i + 1]);
        }
        go.SetActive(true);
        return component;
    }

    protected static GameObject Go(Transform parent = null)
    {
        GameObject go = new GameObject();
        go.transform.SetParent(parent);
        return go;
    }

    protected static TMP_Text Text(Transform parent = null) => Go(parent).AddComponent<TextMeshProUGUI>();
}
