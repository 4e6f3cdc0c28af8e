/*
 * Holds a boat's numeric parameters, which the builder components compute from the chosen parts,
 * behind plain properties. Mass is the one property with a side effect: it also writes the
 * attached Rigidbody's mass, pilot included. EffectiveMotorForce is derived on read rather than
 * stored, and ResetValues returns every value except the design name to a neutral state.
 */
using UnityEngine;

public class BoatConfiguration : MonoBehaviour
{
    public string HullDesignName
    {
        get { return _hullDesignName; }
        set { _hullDesignName = value; }
    }

    public float Mass
    {
        get { return _mass; }
        // Setting Mass also updates the Rigidbody, e.g. a boat mass of 155 with the default pilot
        // mass of 70 gives a Rigidbody mass of 225. The Rigidbody is fetched on the first set, so
        // a Rigidbody must be on the same GameObject.
        set
        {
            if (_rigidbody == null)
            {
                _rigidbody = GetComponent<Rigidbody>();
            }
            _mass = value;
            _rigidbody.mass = _mass + _pilotMass;
        }
    }

    public Vector3 LinearDragMultiplierOfHull
    {
        get { return _linearDragMultiplierOfHull; }
        set { _linearDragMultiplierOfHull = value; }
    }

    public float AngularDragMultiplierOfHull
    {
        get { return _angularDragMultiplierOfHull; }
        set { _angularDragMultiplierOfHull = value; }
    }

    public float UpwardsForceMultiplierOfHull
    {
        get { return _upwardsForceMultiplierOfHull; }
        set { _upwardsForceMultiplierOfHull = value; }
    }

    public float DepthBeforeSubmerged
    {
        get { return _depthBeforeSubmerged; }
        set { _depthBeforeSubmerged = value; }
    }

    public float SteeringStrength
    {
        get { return _steeringStrength; }
        set { _steeringStrength = value; }
    }

    public bool HasFoils
    {
        get { return _hasFoils; }
        set { _hasFoils = value; }
    }

    public Vector3 LinearDragMultiplierOfFoils
    {
        get { return _linearDragMultiplierOfFoils; }
        set { _linearDragMultiplierOfFoils = value; }
    }

    public float AngularDragMultiplierOfFoils
    {
        get { return _angularDragMultiplierOfFoils; }
        set { _angularDragMultiplierOfFoils = value; }
    }

    public float UpwardsForceMultiplierOfFoils
    {
        get { return _upwardsForceMultiplierOfFoils; }
        set { _upwardsForceMultiplierOfFoils = value; }
    }

    public float SpeedBeforeLifting
    {
        get { return _speedBeforeLifting; }
        set { _speedBeforeLifting = value; }
    }

    public float SpeedAtFullProtrusion
    {
        get { return _speedAtFullProtrusion; }
        set { _speedAtFullProtrusion = value; }
    }

    public float MaxMotorForce
    {
        get { return _maxMotorForce; }
        set { _maxMotorForce = value; }
    }

    public float EffectiveMotorForce
    {
        // Derived on every read, so it follows later changes to either factor; e.g. a force of 500
        // at efficiency 0.8 gives 400.
        get { return MaxMotorForce * PropulsiveEfficiency; }
    }

    public float MaxRequiredCurrent
    {
        get { return _maxRequiredCurrent; }
        set { _maxRequiredCurrent = value; }
    }

    public float MaxRudderAngle
    {
        get { return _maxRudderAngle; }
        set { _maxRudderAngle = value; }
    }

    public float PropulsiveEfficiency
    {
        get { return _propulsiveEfficiency; }
        set { _propulsiveEfficiency = value; }
    }


    public float NominalVoltage
    {
        get { return _nominalVoltage; }
        set { _nominalVoltage = value; }
    }

    public float NominalCapacity
    {
        get { return _nominalCapacity; }
        set { _nominalCapacity = value; }
    }

    public float MaximumCurrent
    {
        get { return _maximumCurrent; }
        set { _maximumCurrent = value; }
    }

    public float MaximumIncomingPower
    {
        get { return _maximumIncomingPower; }
        set { _maximumIncomingPower = value; }
    }

    /// <summary>
    /// Multipliers go back to 1, so they have no effect when multiplied, and the other values go to
    /// 0; HullDesignName is left unchanged. Mass is set through its property, so the Rigidbody
    /// keeps only the pilot mass.
    /// </summary>
    public void ResetValues()
    {
        Mass = 0;
        LinearDragMultiplierOfHull = Vector3.one;
        AngularDragMultiplierOfHull = 1;
        UpwardsForceMultiplierOfHull = 1;
        DepthBeforeSubmerged = 0;
        SteeringStrength = 0;

        HasFoils = false;
        LinearDragMultiplierOfFoils = Vector3.one;
        AngularDragMultiplierOfFoils = 1;
        UpwardsForceMultiplierOfFoils = 1;
        SpeedAtFullProtrusion = 0;
        SpeedBeforeLifting = 0;

        MaxMotorForce = 0;
        MaxRequiredCurrent = 0;
        MaxRudderAngle = 0;
        PropulsiveEfficiency = 0;

        NominalVoltage = 0;
        NominalCapacity = 0;
        MaximumCurrent = 0;
        MaximumIncomingPower = 0;
    }

    [Header("Hull design")]
    string _hullDesignName = "";

    /// <summary>
    /// Editing _mass in the inspector does not reach the Rigidbody; only the Mass setter does.
    /// </summary>
    [SerializeField]
    [Tooltip("The overall mass of the boat")]
    private float _mass;
    /// <summary>
    /// Added to the boat's mass whenever Mass is set; changing it alone does not update the
    /// Rigidbody.
    /// </summary>
    [Header("Rigidbody properties")]
    [SerializeField]
    [Tooltip("The mass of the pilot")]
    private float _pilotMass = 70;

    /// <summary>
    /// These backing fields are public as well as exposed through properties, so code or the
    /// inspector can change them without going through the setters.
    /// </summary>
    [Header("Hull properties")]
    [Tooltip("The linear drag value applied to the hull under water")]
    public Vector3 _linearDragMultiplierOfHull = Vector3.one;
    [Tooltip("The angular drag value applied to the hull under water")]
    public float _angularDragMultiplierOfHull = 1;
    [Tooltip("The value scaling the upwards force to the hull under water")]
    public float _upwardsForceMultiplierOfHull = 1;
    [Tooltip("The distance between the top of the boat and the floating points")]
    public float _depthBeforeSubmerged;
    [Tooltip("The constant value affecting the strength of turning the boat without motor torque")]
    public float _steeringStrength;
    [Header("Foil properties")]
    [Tooltip("Indicating if the boat has foils")]
    public bool _hasFoils;
    [Tooltip("The linear drag value applied to the foils under water")]
    public Vector3 _linearDragMultiplierOfFoils = Vector3.one;
    [Tooltip("The angular drag value applied to the foils under water")]
    public float _angularDragMultiplierOfFoils = 1;
    [Tooltip("The value scaling the upwards force to the foils under water")]
    public float _upwardsForceMultiplierOfFoils = 1;
    [Tooltip("The speed at which the foils start to apply uppwards force (km/h)")]
    public float _speedBeforeLifting;
    [Tooltip("The speed at which the foils apply maximum uppwards force (km/h)")]
    public float _speedAtFullProtrusion;

    [Header("Motor properties")]
    [Tooltip("The maximum force the motor can produce")]
    public float _maxMotorForce;
    [Tooltip("The maximum current the motor can use")]
    public float _maxRequiredCurrent;
    [Tooltip("The maximum angle the motor can turn in either direction")]
    public float _maxRudderAngle;

    [Header("Propeller properties")]
    [Tooltip("Defines how mutch of the motor force is actually applied to the boat")]
    public float _propulsiveEfficiency;

    [Header("Battery Properties")]
    public float _nominalVoltage;
    public float _nominalCapacity;
    public float _maximumCurrent;
    public float _maximumIncomingPower;

    /// <summary>
    /// Cached on the first Mass assignment.
    /// </summary>
    private Rigidbody _rigidbody;
}
