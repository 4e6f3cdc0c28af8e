// Stand-in for Dreamteck Splines' SplineComputer: a Catmull-Rom spline through its points (world space) that evaluates, projects and travels.
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
    /// <summary>Percent runs over the segments between points in equal shares; lengths come from a sampled table.</summary>
    public class SplineComputer : MonoBehaviour
    {
        private const int SamplesPerSegment = 20;

        [SerializeField] private SplinePoint[] _points = new SplinePoint[0];
        [SerializeField] private bool _closed;

        private Vector3[] _builtFrom = new Vector3[0];
        private bool _builtClosed;
        private Vector3[] _samples = new Vector3[0];
        private float[] _lengths = new float[0];

        /// <summary>The percent reached from start after the given distance along the spline, held within 0..1.</summary>
        public double Travel(double start, float distance, Spline.Direction direction)
        {
            Build();
            if (_samples.Length < 2)
            {
                return start;
            }
            float total = _lengths[_lengths.Length - 1];
            float length = LengthAt(start) + distance * (int)direction;
            return PercentAt(Math.Clamp(length, 0f, total));
        }

        public void Evaluate(double percent, ref SplineSample result)
        {
            result = Evaluate(percent);
        }

        internal SplineSample Evaluate(double percent)
        {
            percent = Math.Clamp(percent, 0.0, 1.0);
            var sample = new SplineSample { percent = percent, up = Vector3.up, forward = Vector3.forward, size = 1f };
            int count = _points.Length;
            if (count == 0)
            {
                return sample;
            }
            if (count == 1)
            {
                sample.position = _points[0].position;
                sample.size = _points[0].size;
                return sample;
            }

            // The stub always interpolates Catmull-Rom, whereas the real SplineComputer has a
            // selectable spline type (such as Bezier, B-spline or linear) and evaluates according
            // to that type.
            int segments = Segments;
            double position = percent * segments;
            int segment = Math.Min((int)position, segments - 1);
            float t = (float)(position - segment);
            Vector3 p0 = PointAt(segment - 1).position, p1 = PointAt(segment).position;
            Vector3 p2 = PointAt(segment + 1).position, p3 = PointAt(segment + 2).position;

            sample.position = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
                + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
            Vector3 tangent = 0.5f * ((p2 - p0) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (2f * t)
                + (3f * p1 - p0 - 3f * p2 + p3) * (3f * t * t));
            if (tangent.sqrMagnitude > 0f)
            {
                sample.forward = tangent.normalized;
            }
            Vector3 normal = PointAt(segment).normal * (1f - t) + PointAt(segment + 1).normal * t;
            Vector3 right = Vector3.Cross(normal, sample.forward);
            if (right.sqrMagnitude > 0f)
            {
                sample.up = Vector3.Cross(sample.forward, right.normalized);
            }
            sample.size = PointAt(segment).size * (1f - t) + PointAt(segment + 1).size * t;
            return sample;
        }

        /// <summary>The percent of the spline's point closest to the given point.</summary>
        internal double Project(Vector3 point)
        {
            Build();
            if (_samples.Length < 2)
            {
                return 0.0;
            }
            double best = 0.0;
            float bestDistance = float.MaxValue;
            for (int i = 1; i < _samples.Length; i++)
            {
                Vector3 a = _samples[i - 1], segment = _samples[i] - a;
                float lengthSquared = segment.sqrMagnitude;
                Vector3 fromA = point - a;
                float along = lengthSquared > 0f
                    ? Math.Clamp((fromA.x * segment.x + fromA.y * segment.y + fromA.z * segment.z) / lengthSquared, 0f, 1f)
                    : 0f;
                float distance = (point - (a + segment * along)).sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = (i - 1 + along) / (_samples.Length - 1);
                }
            }
            return best;
        }

        private int Segments => _closed ? _points.Length : _points.Length - 1;

        private SplinePoint PointAt(int index)
        {
            int count = _points.Length;
            if (_closed)
            {
                return _points[(index % count + count) % count];
            }
            return _points[Math.Clamp(index, 0, count - 1)];
        }

        /// <summary>Samples the spline and the length along it, again whenever its points have changed.</summary>
        private void Build()
        {
            bool changed = _builtFrom.Length != _points.Length || _builtClosed != _closed;
            for (int i = 0; !changed && i < _points.Length; i++)
            {
                changed = _builtFrom[i] != _points[i].position;
            }
            if (!changed)
            {
                return;
            }

            _builtFrom = new Vector3[_points.Length];
            for (int i = 0; i < _points.Length; i++)
            {
                _builtFrom[i] = _points[i].position;
            }
            _builtClosed = _closed;

            int count = _points.Length < 2 ? 0 : Segments * SamplesPerSegment + 1;
            _samples = new Vector3[count];
            _lengths = new float[count];
            for (int i = 0; i < count; i++)
            {
                _samples[i] = Evaluate((double)i / (count - 1)).position;
                _lengths[i] = i == 0 ? 0f : _lengths[i - 1] + (_samples[i] - _samples[i - 1]).magnitude;
            }
        }

        private float LengthAt(double percent)
        {
            double index = Math.Clamp(percent, 0.0, 1.0) * (_lengths.Length - 1);
            int i = Math.Min((int)index, _lengths.Length - 2);
            return _lengths[i] + (_lengths[i + 1] - _lengths[i]) * (float)(index - i);
        }

        private double PercentAt(float length)
        {
            int i = 1;
            while (i < _lengths.Length - 1 && _lengths[i] < length)
            {
                i++;
            }
            float span = _lengths[i] - _lengths[i - 1];
            double within = span > 0f ? (length - _lengths[i - 1]) / span : 0.0;
            return Math.Clamp((i - 1 + within) / (_lengths.Length - 1), 0.0, 1.0);
        }
    }
}
