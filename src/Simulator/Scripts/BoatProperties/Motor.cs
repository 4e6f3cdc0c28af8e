/*
 * Turns throttle and rudder input into forces on the boat, drawing current from the battery each
 * physics step on the Photon owner only. Throttle maps to a requested current, and
 * Battery.Discharge decides how much is delivered. The delivered current maps back to a thrust,
 * split into a forward part along the motor's angle and a sideways part applied at the motor.
 * SetAngle, SetThrottle and SetExtraForce only store values for the next step.
 */
using Photon.Pun;
using UnityEngine;

public class Motor : MonoBehaviourPun
{

    [SerializeField]
    private Rigidbody _rigidbody;
    [SerializeField]
    private BoatConfiguration _config;

    private Boat _boat;
    private Battery _battery;

    public float AngleScale { get; private set; }
    public float MaxAngle
    {
        get
        {
            return _config.MaxRudderAngle;
        }
    }
    public float Throttle { get; private set; }
    public float MaxForce
    {
        get
        {
            return _config.MaxMotorForce;
        }
    }

    public float Fx { get; private set; }
    public float Fy { get; private set; }
    public float Force { get; private set; }
    public float Current { get; private set; }
    public float ExtraForce { get; private set; }

    void Awake()
    {
        _boat = GetComponentInParent<Boat>();
        _battery = _boat.GetComponent<Battery>();
        ExtraForce = 1;
    }

    void FixedUpdate()
    {
        if (!photonView.IsMine)
            return;

        // Throttle 0..1 maps to −MaxRequiredCurrent..+MaxRequiredCurrent, so 0.5 is neutral; e.g.
        // 0.75 with 100 A requests 50 A.
        var requiredI = Mathf.Lerp(-_config.MaxRequiredCurrent, _config.MaxRequiredCurrent, Throttle);
        // The battery receives the magnitude; the sign is restored afterwards, and a blocked
        // battery yields zero force.
        var i = _battery.Discharge(Mathf.Abs(requiredI), Time.fixedDeltaTime);
        Current = i;
        if(requiredI < 0)
            i *= -1;
        // The delivered current maps back to force linearly: 50 of 100 A gives 0.75, which is half
        // of MaxMotorForce forward.
        var excesFraction = Mathf.InverseLerp(-_config.MaxRequiredCurrent, _config.MaxRequiredCurrent, i);
        Force = Mathf.Lerp(-_config.MaxMotorForce, _config.MaxMotorForce, excesFraction);

        var motorAngle = transform.localEulerAngles.y * Mathf.Deg2Rad;
        Fx = Mathf.Cos(motorAngle) * Force * _config.PropulsiveEfficiency;
        _rigidbody.AddRelativeForce(new Vector3(0, 0, Fx * ExtraForce));
        Fy = Mathf.Sin(motorAngle) * Force * _config.PropulsiveEfficiency;
        // The added sideways force grows with the rudder angle's sine and the signed square of
        // forward speed, times 1 − |Throttle|, so it vanishes at full throttle.
        var velocitySquareNormalized = Mathf.Sin(motorAngle) * _boat.LocalVelocity.z * Mathf.Abs(_boat.LocalVelocity.z) * _config.SteeringStrength * (1 - Mathf.Abs(Throttle));
        Fy += velocitySquareNormalized;
        _rigidbody.AddForceAtPosition(_rigidbody.transform.right * Fy, transform.position);
    }
    public void SetAngle(float scale)
    {
        AngleScale = scale;
        // A scale of 0..1 maps to −MaxRudderAngle..+MaxRudderAngle, and 0.5 centres the rudder.
        var angle = Mathf.Lerp(-_config.MaxRudderAngle, _config.MaxRudderAngle, scale);
        transform.localEulerAngles = new Vector3(0, angle, 0);
    }
    public void SetThrottle(float scale)
    {
        Throttle = scale;
    }
    public void SetExtraForce(float force)
    {
        ExtraForce = force;
    }
}
