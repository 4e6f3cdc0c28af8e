/*
 * Logs facts about the mesh in this object's MeshFilter: its vertex count, and how many distinct
 * vertex colors it holds. Both methods read sharedMesh, so the object needs a MeshFilter with a
 * mesh assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshPropertyDebug : MonoBehaviour
{
    public void PrintVertexCount()
    {
        int count = GetComponent<MeshFilter>().sharedMesh.vertexCount;
        Debug.Log("Vertex count: " + count.ToString());
    }

    public void PrintVertexColors()
    {
        Color[] colors = GetComponent<MeshFilter>().sharedMesh.colors;

        // Counts each exact Color value, but only the distinct colors are logged, not their
        // counts.
        Dictionary<Color, int> colorDictionary = new Dictionary<Color, int>();
        foreach(Color color in colors)
        {
            if (!colorDictionary.ContainsKey(color))
            {
                colorDictionary.Add(color, 0);
            }

            colorDictionary[color]++;
        }

        Debug.Log("The mesh contains " + colorDictionary.Count + " different vertex colors");
        foreach (KeyValuePair<Color, int> color in colorDictionary)
        {
            Debug.Log(" - " + color.Key);
        }

    }
}
