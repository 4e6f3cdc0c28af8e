// Stand-in for Dreamteck Splines' SplinePoint: a control point of a spline as the scene holds it (world space).
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
    /// <summary>
    /// A class here, so every reference to a point shares it. Dreamteck's SplinePoint is a struct,
    /// copied on assignment.
    /// </summary>
    [Serializable]
    public class SplinePoint
    {
        public Vector3 position;
        public Vector3 normal = Vector3.up;
        public float size = 1f;
    }
}
