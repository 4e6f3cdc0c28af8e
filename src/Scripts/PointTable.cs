/*
 * Maps a one-based rank to points: rank 1 reads points[0], and ranks beyond the array earn 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Point table", menuName = "Simulator/Point table")]
public class PointTable : ScriptableObject
{
    public int[] points;

    public int GetPoint(int rank)
    {
        if (rank <= points.Length)
        {
            return points[rank - 1];
        }
        else
        {
            return 0;
        }
    }
}
