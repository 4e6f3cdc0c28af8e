// Stand-in for Dreamteck Splines' SplineTracer: a component that follows a spline and holds its last sample.
using UnityEngine;

namespace Dreamteck.Splines
{
    public class SplineTracer : MonoBehaviour
    {
        [SerializeField] private SplineComputer _spline;
        protected SplineSample _result;

        public SplineComputer spline
        {
            get => _spline;
            // Only stores the reference. Dreamteck's setter also subscribes to the new spline and
            // rebuilds, whereas here result keeps its old sample until something sets it again.
            set => _spline = value;
        }

        public SplineSample result => _result;

        public double GetPercent() => _result.percent;

        public Vector3 EvaluatePosition(double percent) => spline.Evaluate(percent).position;
    }
}
