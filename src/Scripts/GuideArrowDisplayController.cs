using UnityEngine;

/// <summary>
/// Shows the guide arrow of the course on the minimap.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class GuideArrowDisplayController : MonoBehaviour
{
    public static GuideArrowDisplayController Instance { get; private set; }

    private MeshFilter _meshFilter;

    private void Awake()
    {
        Instance = this;
        _meshFilter = GetComponent<MeshFilter>();
    }

    /// <summary>
    /// Shows the mesh of the given guide arrow, where that guide arrow lies.
    /// </summary>
    public void SetMeshSource(MeshFilter source)
    {
        _meshFilter.sharedMesh = source.sharedMesh;
        transform.position = source.transform.position;
        transform.rotation = source.transform.rotation;
    }
}
