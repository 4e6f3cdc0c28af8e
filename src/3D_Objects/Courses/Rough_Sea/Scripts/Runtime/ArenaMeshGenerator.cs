/*
 * Builds a flat, fan-shaped mesh outlining a course. It gathers buoy and gate positions under the
 * course root, flattens them to height zero, orders them by angle around a pivot, and joins each
 * neighbouring pair to a shared center vertex. UpdateMesh runs from the inspector context menu,
 * calls ProjectToY for each point and SortClockwise on the ring, then hands the finished mesh to
 * the mesh filter. Excluded roots are switched off only for the duration of the component search.
 */
using System.Linq;
using UnityEngine;

public class ArenaMeshGenerator : MonoBehaviour
{
    [SerializeField]
    private MeshFilter _meshFilter;

    [SerializeField]
    private Transform _center;

    [SerializeField]
    private Transform _courseRoot;

    [SerializeField]
    private Transform[] _excludedRoots;

    [ContextMenu("Update Mesh")]
    private void UpdateMesh()
    {
        // temporarily deactivate excludables so their buoys are not registered 
        bool[] wasActive = _excludedRoots.Select(e => e.gameObject.activeSelf).ToArray();
        // GetComponentsInChildren skips inactive objects, so switching these roots off keeps their
        // buoys and gates out of the arrays; wasActive records each prior state for the restore
        // loop below.
        foreach (var e in _excludedRoots)
            e.gameObject.SetActive(false);

        SausageBouye[] bouys = _courseRoot.GetComponentsInChildren<SausageBouye>();
        GateSideBelt[] gates = _courseRoot.GetComponentsInChildren<GateSideBelt>();

        // restoring excludablre actiivy states
        for (int i = 0; i < _excludedRoots.Length; ++i)
            _excludedRoots[i].gameObject.SetActive(wasActive[i]);
        
        // we need at least 3 buoys
        if (bouys.Length < 3)
        {
            Debug.LogWarning("Arena mesh generation is only supported for 2 or more bouys");
            _meshFilter.mesh = new Mesh();
            return;
        }

        Vector3[] vertices = new Vector3[bouys.Length + gates.Length];
        Vector3[] verticesAll = new Vector3[vertices.Length + 1];
        Vector3[] normals = new Vector3[verticesAll.Length];
        Vector2[] uvs = new Vector2[verticesAll.Length];
        Color[] colors = new Color[verticesAll.Length];
        int[] triangles = new int[(verticesAll.Length - 1) * 3];

        for (int i = 0; i < bouys.Length; ++i)
        {
            vertices[i] = ProjectToY(bouys[i].transform.position);
        }

        for (int i = 0; i < gates.Length; ++i)
        {
            vertices[i + bouys.Length] = ProjectToY(gates[i].Position);
        }

        verticesAll[0] = _center.position;
        vertices = SortClockwise(vertices);
        System.Array.Copy(vertices, 0, verticesAll, 1, vertices.Length);

        Vector2 baseUv = new Vector2(0.975f, 0f);

        for (int i = 0; i < verticesAll.Length; ++i)
        {
            uvs[i] = baseUv;
            normals[i] = Vector3.up;
            colors[i] = Color.white;
        }
        uvs[0] = new Vector2(0.1f, 0f); // center color

        // fill the array with triangles
        for (int i = 0; i < verticesAll.Length - 1; ++i)
        {
            // Fan triangulation example: 4 buoys and 1 gate give 5 ring vertices, 6 in all and 15
            // indices; the loop writes (0,1,2) through (0,5,6), and the cap below rewrites the
            // last triangle to (0,5,1) so the fan closes on itself.
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = i + 1;
            triangles[i * 3 + 2] = i + 2;
        }
        // cap the last one
        triangles[triangles.Length - 3] = 0;
        triangles[triangles.Length - 2] = verticesAll.Length - 1;
        triangles[triangles.Length - 1] = 1;

        Mesh mesh = new Mesh()
        {
            vertices = verticesAll,
            normals = normals,
            uv = uvs,
            triangles = triangles,
            colors = colors,
            name = "arena mesh"
        };
        _meshFilter.sharedMesh = mesh;
    }

    private Vector3[] SortClockwise(Vector3[] vertices)
    {
        // first we need a center point to sort around, taken from the center and the vertices
        Vector3 center = _center.position;
        for (int i = 0; i < vertices.Length; ++i)
        {
            center += vertices[i];
        }
        center = center / (vertices.Length + 1);

        // Atan2(dx, dz) is zero along +z and grows toward +x, so ascending order walks the ring
        // clockwise seen from above; the pivot averages the center with every point.
        return vertices.OrderBy((Vector3 point) => Mathf.Atan2(point.x - center.x, point.z - center.z)).ToArray();
    }

    private Vector3 ProjectToY(Vector3 original)
    {
        return new Vector3(original.x, 0, original.z);
    }
}
