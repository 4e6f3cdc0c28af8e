/*
 * Drives an AI boat along the course spline by writing motor power and motor angle to a
 * BoatInputHandler every frame. OnOwnerInitialized registers the bot and assigns the spline for
 * the owner's place, and one second later InitializeSpline picks the first target and the starting
 * side offset. Initialize must also be called, because Update does nothing while _startTime is
 * zero. Each frame the boat chases a target a fixed distance ahead on the spline, and the target
 * only moves once the boat comes within a lock window of it. Sustained contact with another boat
 * can override the computed power and angle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dreamteck.Splines;

public class BotController : MonoBehaviour, IOwnerInitialized
{
    public SplineTracer _splineProjector;

    public BoatInputHandler _inputHandler;

    /// <summary>
    /// Motor power used while the collision override is active.
    /// </summary>
    public float _slowPower = 0.5f;

    /// <summary>
    /// Recomputed every frame in Update as the offset curve value times _sideOffsetStart, then
    /// scaled by the sample size.
    /// </summary>
    public float _sideOffset;
    /// <summary>
    /// Signed starting offset; it stays 0 unless the course uses a start offset, and then every
    /// computed side offset is 0.
    /// </summary>
    private float _sideOffsetStart;
    /// <summary>
    /// Distance travelled ahead of the boat's projection to place each new target.
    /// </summary>
    public float _frontOffset = 10f;
    public float _sideOffsetDelta = 0.015f;
    /// <summary>
    /// Distance behind and ahead of the target that forms the window in which the target may
    /// advance.
    /// </summary>
    public float _lockDistanceFromTarget = 25f;

    public float _power;
    public float _angle;
    public float _steering;
    public double _targetPercentage;
    public double _actualPercentage;

    private SplineSample _targetSample;
    private Vector3 _targetPoint;
    private Vector3 _minLockPoint;
    private Vector3 _maxLockPoint;

    private BoatOwnerProperties _boatOwnerProperties;
    private Boat _boat;

    /// <summary>
    /// Contact time in seconds for each boat GameObject touched; entries are added on enter and
    /// reset to zero on exit, never removed.
    /// </summary>
    Dictionary<GameObject, float> _colisions = new ();

    private bool _useOverride;
    private float _overridePower;
    private float _overrideAngle;

    private AnimationCurve _sideOffsetCurve = AnimationCurve.Constant(0f, 1f, 1f);
    private AnimationCurve _powerCurve = AnimationCurve.Constant(0f, 1f, 1f);
    private float _maxPower = 1f;

    /// <summary>
    /// Zero until Initialize runs; Update treats it both as a started flag and as the time origin
    /// for both curves.
    /// </summary>
    private float _startTime = 0f;

    private void Start()
    {
        _boatOwnerProperties = GetComponent<BoatOwnerProperties>();
        _boat = GetComponent<Boat>();
    }

    private void Update()
    {
        if (!_splineProjector.enabled || _startTime == 0f)
        {
            return;
        }
        float t = Time.time - _startTime;

        // Curves are sampled by seconds since Initialize; for example, an offset curve value of
        // 0.5 at t = 3 halves the starting offset.
        _sideOffset = _sideOffsetCurve.Evaluate(t) * _sideOffsetStart;

        _maxPower = _powerCurve.Evaluate(t);

        bool rotateSides = false;
        _actualPercentage = _splineProjector.GetPercent();
        var minTravel = _splineProjector.spline.Travel(_targetPercentage, _lockDistanceFromTarget, Spline.Direction.Backward);
        var maxTravel = _splineProjector.spline.Travel(_targetPercentage, _lockDistanceFromTarget, Spline.Direction.Forward);
        // A forward travel of exactly 1 means the window reaches the spline's end, so the end is
        // measured from the start instead and the target may advance wherever the boat is.
        if (maxTravel == 1)
        {
            rotateSides = true;
            maxTravel = _splineProjector.spline.Travel(0, _lockDistanceFromTarget, Spline.Direction.Forward);
        }

        _minLockPoint = _splineProjector.EvaluatePosition(minTravel);
        _maxLockPoint = _splineProjector.EvaluatePosition(maxTravel);

        // Outside the window the previous sample is kept, so the boat keeps heading for the same
        // point. A boat at 0.49 inside a window of 0.48 to 0.52 gets a new target _frontOffset
        // ahead of 0.49.
        if ((_actualPercentage < maxTravel && _actualPercentage > minTravel) || rotateSides)
        {
            _targetPercentage = _splineProjector.spline.Travel(_actualPercentage, _frontOffset, Spline.Direction.Forward);
            // Reaching the end wraps the target to _frontOffset past the start.
            if (_targetPercentage == 1)
            {
                _targetPercentage = _splineProjector.spline.Travel(0, _frontOffset, Spline.Direction.Forward);
            }
            _splineProjector.spline.Evaluate(_targetPercentage, ref _targetSample);
        }

        _targetPoint = _targetSample.position + _targetSample.right * _sideOffset * _targetSample.size;

        _angle = Vector3.SignedAngle(transform.forward, _targetPoint - transform.position, Vector3.up);
        // Beyond 30 degrees the steering is saturated; within it, steering is proportional and
        // opposite in sign to the angle. For example, 15 degrees gives -0.5 and 45 gives -1.
        if (Mathf.Abs(_angle) > 30)
        {
            _steering = _angle > 0 ? -1 : 1;
        }
        else
        {
            _steering = -_angle / 30;
        }

        // Power drops to 0.1 in sharp turns above 30 km/h; otherwise the power curve's current
        // value is used.
        if (Mathf.Abs(_angle) > 20 && _boat.GetForwardVelocityKmpH(2) > 30)
        {
            _power = 0.1f;
        }
        else
        {
            _power = _maxPower;
        }

        var usedPower = _power;
        var usedAngle = _steering;

        // The override replaces both outputs, while _power and _steering still hold the computed
        // values.
        if (_useOverride) 
        { 
            usedPower = _overridePower; 
            usedAngle = _overrideAngle;
        }

        _inputHandler.OnMotorPowerChanged(usedPower);
        _inputHandler.OnMotorAngleChanged(usedAngle);
    }

    private void OnDestroy()
    {
        // Any exception during deregistration is swallowed, so destruction continues.
        try
        {
            PlayerUtility.BotManager.RemoveBot(_boatOwnerProperties.Owner as Bot);
        }
        catch (Exception) {}
    }

    private void OnDrawGizmosSelected()
    {
        if (!Application.isPlaying)
            return;
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(_targetPoint, 3);

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(_minLockPoint, 2);

        Gizmos.DrawSphere(_maxLockPoint, 2);

        Gizmos.color = Color.green;
        Gizmos.DrawLine(_targetSample.position, _targetSample.position + _targetSample.up * 10);
        Gizmos.DrawCube(_targetSample.position + _targetSample.up * 10, Vector3.one);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(_targetSample.position, _targetSample.position + _targetSample.right * 10);
        Gizmos.DrawCube(_targetSample.position + _targetSample.right * 10, Vector3.one);

        Gizmos.color = Color.blue;
        Gizmos.DrawLine(_targetSample.position, _targetSample.position + _targetSample.forward * 10);
        Gizmos.DrawCube(_targetSample.position + _targetSample.forward * 10, Vector3.one);
    }

    public void Initialize(Bot bot)
    {
        // Setting the start time lets Update run and restarts both curves from time zero.
        _startTime = Time.time;
        _powerCurve = bot.MaouverabilityPowerCurve;
        _sideOffsetCurve = bot.MaouverabilityOffsetCurve;
    }

    public void OnOwnerInitialized(IPlayer owner)
    {
        // Only Bot owners are registered and get the projector enabled; other owners are logged
        // but still receive a spline below.
        if (owner is Bot bot)
        {
            PlayerUtility.BotManager.RegisterBot(bot, this);
            _splineProjector.enabled = true;
        }
        else
        {
            Debug.LogError("BotController is initialized with incorrect type: " + owner.GetType());
        }

        _splineProjector.spline = Course.Instance.GetSpline(owner.GetPlace());
        if (_splineProjector.spline == null)
        {
            Debug.LogError("BotController/Start: No spline is assigned to the course. Disabling bot controller.");
            enabled = false;
            return;
        }

        // Runs InitializeSpline one second later through LeanTween.
        LeanTween.delayedCall(1.0f, InitializeSpline);
    }

    public void InitializeAfterMasterClientChanged()
    {
        // Reinitializes the battery, turns input on, restarts the curves through Initialize and
        // takes the side offset from the boat's current position relative to its projection.
        GetComponentInChildren<Battery>().Initialize();
        _inputHandler.IsInputEnabled = true;
        Initialize(_boatOwnerProperties.Owner as Bot);
        _sideOffset = Vector3.Cross(_splineProjector.result.position - transform.position, _splineProjector.result.forward).y;
    }

    private void InitializeSpline()
    {
        _actualPercentage = _splineProjector.GetPercent();
        // The modulo maps a travel result of 1 back to 0.
        _targetPercentage = _splineProjector.spline.Travel(_actualPercentage, _frontOffset, Spline.Direction.Forward) % 1;
        _splineProjector.spline.Evaluate(_targetPercentage, ref _targetSample);
        if (Course.Instance.IsUsingStartOffset())
        {
            // With a level, unit forward direction this is the boat's signed sideways distance
            // from the spline. For example, a boat 2 units along +x from a projection whose
            // forward is +z gives 2.
            _sideOffsetStart = Vector3.Cross(_splineProjector.result.position - transform.position, _splineProjector.result.forward).y;
            _sideOffset = _sideOffsetStart;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only contacts with boats are tracked, and a repeat entry keeps the existing timer.
        if (collision.gameObject.GetComponent<Boat>() != null)
        {
            if (!_colisions.ContainsKey(collision.gameObject))
            {
                _colisions.Add(collision.gameObject, 0f);
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.GetComponent<Boat>() != null)
        {
            // Leaving any tracked boat ends the override, even while another boat is still
            // touching.
            if (_colisions.ContainsKey(collision.gameObject))
            {
                _colisions[collision.gameObject] = 0f;
                _useOverride = false;
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        // Timers only accumulate for boats added in OnCollisionEnter.
        if (_colisions.ContainsKey(collision.gameObject))
        {
            _colisions[collision.gameObject] += Time.deltaTime;
            // After more than one second of contact, the override starts when the cross term's
            // sign is opposite to the steering sign. For a boat facing +z the term equals the
            // other boat's z offset, so steering +0.5 with the other boat 3 units behind gives -3
            // × 1 < 0.
            if (_colisions[collision.gameObject] > 1f && Vector3.Cross(collision.gameObject.transform.position - transform.position, transform.right).y * (_steering / Mathf.Abs(_steering)) < 0)
            {
                _useOverride = true;
                // Slows to _slowPower while holding the steering value from this frame.
                _overridePower = _slowPower;
                _overrideAngle = _steering;
                if (Course.Instance.IsUsingStartOffset())
                    _sideOffset = Vector3.Cross(_splineProjector.result.position - transform.position, _splineProjector.result.forward).y;
            }
        }
    }
}
