// Stand-in for LeanTween's LTSpline: a Catmull-Rom path whose first and last points only steer its ends.
using UnityEngine;

public class LTSpline
{
    private const int SamplesPerSegment = 20;

    private readonly Vector3[] _points;
    private readonly bool _constantSpeed;
    private readonly float[] _lengths;

    public LTSpline(Vector3[] pts, bool constantSpeed)
    {
        _points = (Vector3[])pts.Clone();
        _constantSpeed = constantSpeed;

        int samples = Segments * SamplesPerSegment;
        _lengths = new float[samples + 1];
        Vector3 previous = CurvePoint(0f);
        for (int i = 1; i <= samples; i++)
        {
            Vector3 current = CurvePoint((float)i / samples);
            _lengths[i] = _lengths[i - 1] + (current - previous).magnitude;
            previous = current;
        }
    }

    private int Segments => System.Math.Max(_points.Length - 3, 1);

    /// <summary>The point at the given ratio (0..1) of the path; with constant speed, of its length.</summary>
    public Vector3 point(float ratio)
    {
        ratio = System.Math.Clamp(ratio, 0f, 1f);
        if (!_constantSpeed)
        {
            return CurvePoint(ratio);
        }

        float length = ratio * _lengths[_lengths.Length - 1];
        int i = 1;
        while (i < _lengths.Length - 1 && _lengths[i] < length)
        {
            i++;
        }
        float span = _lengths[i] - _lengths[i - 1];
        float within = span > 0f ? (length - _lengths[i - 1]) / span : 0f;
        return CurvePoint((i - 1 + within) / (_lengths.Length - 1));
    }

    public void drawGizmo(Color color)
    {
        Gizmos.color = color;
        int samples = _lengths.Length - 1;
        for (int i = 1; i <= samples; i++)
        {
            Gizmos.DrawLine(point((float)(i - 1) / samples), point((float)i / samples));
        }
    }

    private Vector3 CurvePoint(float ratio)
    {
        // With fewer than four points this stub returns one fixed point at every ratio, the second
        // point or the only one; LeanTween's LTSpline instead logs an error for such a path and
        // builds no curve.
        if (_points.Length < 4)
        {
            return _points[_points.Length > 1 ? 1 : 0];
        }
        float position = ratio * Segments;
        int segment = System.Math.Min((int)position, Segments - 1);
        float t = position - segment;
        Vector3 p0 = _points[segment], p1 = _points[segment + 1], p2 = _points[segment + 2], p3 = _points[segment + 3];
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
            + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
    }
}
