// Stand-in for Dreamteck Splines' SplineSample: a point of a spline with its frame, size and percent.
using UnityEngine;

namespace Dreamteck.Splines
{
    public struct SplineSample
    {
        public Vector3 position;
        public Vector3 up;
        public Vector3 forward;
        public float size;
        public double percent;

        public Vector3 right => Vector3.Cross(up, forward).normalized;
    }
}
