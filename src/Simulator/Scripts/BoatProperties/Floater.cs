/*
 * Applies gravity, buoyancy and hull drag to the rigidbody at a set of floating points, only on
 * the client whose Photon view owns the boat. Each physics step it builds a drag vector from
 * Boat.LocalVelocity. For every point it then adds a share of gravity and, when the point is below
 * the WaveManager surface, lift, drag and angular damping scaled by the depth. The average depth
 * factor left in DepthMultiplier is read by Foils to limit its angular drag.
 */
using Photon.Pun;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoatConfiguration))]
public class Floater : MonoBehaviourPun
{
    [SerializeField]
    [Tooltip("A list of Transforms representing the positions where the forces are applied")]
    private FloatingPoint[] _floatingPoints;

    private Boat _boat;
    private Rigidbody _rigidbody;
    private BoatConfiguration _config;

    public Vector3 LocalDrag { get; private set; }
    public Vector3 GlobalDrag { get; private set; }
    public float DepthMultiplier { get; private set; }
    public FloatingPoint[] FloatingPoints
    {
        get
        {
            return _floatingPoints;
        }
    }

    void Awake()
    {
        _boat = GetComponent<Boat>();
        _rigidbody = GetComponent<Rigidbody>();
        _config = GetComponent<BoatConfiguration>();
    }
    void FixedUpdate()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        // Quadratic drag of size v² against the local velocity, e.g. 3 m/s forward gives (0,0,-9)
        // before the per-axis hull multipliers; zero velocity gives zero drag.
        Vector3 localDrag = -Mathf.Pow(_boat.LocalVelocity.magnitude, 2) * _boat.LocalVelocity.normalized;
        localDrag.x *= _config.LinearDragMultiplierOfHull.x;
        localDrag.y *= _config.LinearDragMultiplierOfHull.y;
        localDrag.z *= _config.LinearDragMultiplierOfHull.z;
        LocalDrag = localDrag;
        GlobalDrag = transform.TransformVector(localDrag);
        float depthMultiplier = 0;
        foreach (var point in _floatingPoints)
        {
            var position = point.transform.position;
            var waveHeight = WaveManager.GetWaveHeight(position);
            // Each point gets an equal share of gravity, so together the points add one full
            // gravity acceleration.
            _rigidbody.AddForceAtPosition(Physics.gravity / _floatingPoints.Length, position, ForceMode.Acceleration);
            if (position.y < waveHeight)
            {
                // Depth over DepthBeforeSubmerged, clamped to 0..1, times the hull and point
                // multipliers; e.g. 0.25 deep with 1, 7 and 1 gives 1.75.
                float heightMultiplier = Mathf.Clamp01((waveHeight - position.y) / _config.DepthBeforeSubmerged) * _config.UpwardsForceMultiplierOfHull * point.ForceMultiplier;
                depthMultiplier += heightMultiplier;
                // Lift is gravity times that factor divided by the point count, so a fully
                // submerged point with a factor of 1 exactly cancels its gravity share.
                _rigidbody.AddForceAtPosition(Vector3.up * -Physics.gravity.y * heightMultiplier / _floatingPoints.Length, position, ForceMode.Acceleration);
                // Drag and damping are scaled by the depth factor and by fixedDeltaTime, so they
                // fade as the hull rises out of the water.
                _rigidbody.AddForce(heightMultiplier * GlobalDrag * Time.fixedDeltaTime, ForceMode.Acceleration);
                _rigidbody.AddTorque(heightMultiplier * -_rigidbody.angularVelocity * _config.AngularDragMultiplierOfHull * Time.fixedDeltaTime, ForceMode.Acceleration);
            }
        }
        DepthMultiplier = depthMultiplier / _floatingPoints.Length;
    }
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        foreach (var item in _floatingPoints)
        {
            float waveHeight = WaveManager.GetWaveHeight(item.transform.position);
            // Submerged points are drawn larger.
            float radius = item.transform.position.y < waveHeight ? 0.1f: 0.05f;
            Gizmos.DrawSphere(item.transform.position, radius);
        }
        if (_rigidbody != null)
        {
            Gizmos.DrawSphere(transform.TransformPoint(_rigidbody.centerOfMass), 0.15f);
        }
    }
    public void SetFloatingPointPositions(Vector3[] positions)
    {
        var floats = _floatingPoints;
        // Only a four-element array is applied, index for index onto the first four points; any
        // other length is logged and ignored.
        if (positions.Length != 4)
        {
            Debug.LogError("Floater/SetFloatingPointPositions: Trying to set floating points with length of " + positions.Length);
            return;
        }
        floats[0].transform.localPosition = positions[0];
        floats[1].transform.localPosition = positions[1];
        floats[2].transform.localPosition = positions[2];
        floats[3].transform.localPosition = positions[3];
    }
}
