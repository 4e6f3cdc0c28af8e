using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class MeshExportHelper : MonoBehaviour
{
    public static readonly string DEFAULT_PATH = "Assets/_Combine results/";

    public MeshExportSettings settings;
    public string path = DEFAULT_PATH;
}
