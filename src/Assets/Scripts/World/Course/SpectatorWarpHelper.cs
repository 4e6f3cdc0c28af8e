/*
 * Shifts a spectator position between courses set a fixed offset apart: offset (100,0,0) from
 * course 0 to 2 adds (200,0,0); a target index at or past the course count returns false.
 */
using UnityEngine;

public class SpectatorWarpHelper : MonoBehaviour
{
    [SerializeField]
    private Vector3 _courseOffset;

    [SerializeField]
    private int _courseCount;

    public void SetCourseCount(int count)
    {
        _courseCount = count;
    }

    public int GetCourseCount()
    {
        return _courseCount;
    }

    public bool TryGetNewPosition(Vector3 origin, int from, int to, out Vector3 target)
    {
        if(to >= _courseCount)
        {
            target = Vector3.zero;
            return false;
        }

        target = origin + (_courseOffset * (to - from));
        return true;
    }
}
