/*
 * Adds hydrofoil lift, foil drag and angular damping to the rigidbody, only for the Photon owner
 * and only when the boat has an owner. Each physics step it builds a quadratic drag vector from
 * Boat.LocalVelocity. For each foil point below the wave surface, it lifts that point with a force
 * that grows with forward speed between SpeedBeforeLifting and SpeedAtFullProtrusion. It reads
 * Floater.DepthMultiplier so that hull and foil angular drag together stay within 40.
 */
using Photon.Pun;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Foils : MonoBehaviourPun
{

    [SerializeField]
    private FloatingPoint[] _foils;

    private Boat _boat;
    private Floater _floater;
    private Rigidbody _rigidbody;
    private BoatConfiguration _config;
    private BoatOwnerProperties _boatOwnerProperties;

    public Vector3 LocalDrag { get; private set; }
    public Vector3 GlobalDrag { get; private set; }
    public float DepthMultiplier { get; private set; }
    public FloatingPoint[] FoilPoints
    {
        get
        {
            return _foils;
        }
    }
    void Awake()
    {
        _boat = GetComponent<Boat>();
        _floater = GetComponent<Floater>();
        _rigidbody = GetComponent<Rigidbody>();
        _config = GetComponent<BoatConfiguration>();
        _boatOwnerProperties = GetComponent<BoatOwnerProperties>();
    }
    void FixedUpdate()
    {
        if (!photonView.IsMine || _boatOwnerProperties.Owner == null)
        {
            return;
        }
        // The same v² drag as the hull, scaled by the foil multipliers.
        Vector3 localDrag = -Mathf.Pow(_boat.LocalVelocity.magnitude, 2) * _boat.LocalVelocity.normalized;
        localDrag.x *= _config.LinearDragMultiplierOfFoils.x;
        localDrag.y *= _config.LinearDragMultiplierOfFoils.y;
        localDrag.z *= _config.LinearDragMultiplierOfFoils.z;
        LocalDrag = localDrag;
        GlobalDrag = transform.TransformVector(localDrag);
        float depthMultiplier = 0;
        foreach (var point in _foils)
        {
            var position = point.transform.position;
            var waveHeight = WaveManager.GetWaveHeight(position);
            if (position.y < waveHeight)
            {
                // The depth below the surface is clamped to 0..1 and scaled by the foil and point
                // multipliers.
                float heightMultiplier = Mathf.Clamp01(waveHeight - position.y) * _config.UpwardsForceMultiplierOfFoils * point.ForceMultiplier;
                depthMultiplier += heightMultiplier;
                // Lift fraction = (forward speed − SpeedBeforeLifting) / SpeedAtFullProtrusion,
                // with both settings turned from km/h into m/s and the result clamped to 0..1;
                // with 17 and 50, a speed of 42 km/h gives 0.5, and below 17 km/h there is no
                // lift.
                _rigidbody.AddForceAtPosition(Vector3.up * -Physics.gravity.y * Mathf.Clamp01((_boat.LocalVelocity.z - _config.SpeedBeforeLifting / 3.6f) / (_config.SpeedAtFullProtrusion / 3.6f)) * heightMultiplier / _foils.Length, position, ForceMode.Acceleration);
                // Drag is added in full for each submerged foil and is not scaled by depth.
                _rigidbody.AddForce(GlobalDrag * Time.fixedDeltaTime, ForceMode.Acceleration);
                var hullAngularDrag = _floater.DepthMultiplier * _config.AngularDragMultiplierOfHull;
                // Foil angular drag is capped at 40 minus the hull's depth-weighted angular drag;
                // e.g. a hull value of 30 leaves at most 10.
                var angularDrag = Mathf.Min(_config.AngularDragMultiplierOfFoils, 40 - hullAngularDrag);
                _rigidbody.AddTorque(-_rigidbody.angularVelocity * angularDrag * Time.fixedDeltaTime, ForceMode.Acceleration);
            }
            // Rewritten on every pass; after the last point it holds the average depth factor.
            DepthMultiplier = depthMultiplier / _foils.Length;
        }
    }
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        foreach (var item in _foils)
        {
            float waveHeight = WaveManager.GetWaveHeight(item.transform.position);
            float radius = item.transform.position.y < waveHeight ? 0.1f : 0.05f;
            Gizmos.DrawSphere(item.transform.position, radius);
        }
    }
    public void SetFloatingPointPositions(Vector3[] positions)
    {
        var floats = _foils;
        // Only a four-element array is applied, index for index; other lengths are logged and
        // ignored.
        if (positions.Length != 4)
        {
            Debug.LogError("Foils/SetFloatingPointPositions: Trying to set floating points with length of " + positions.Length);
            return;
        }
        floats[0].transform.localPosition = positions[0];
        floats[1].transform.localPosition = positions[1];
        floats[2].transform.localPosition = positions[2];
        floats[3].transform.localPosition = positions[3];
    }
}
