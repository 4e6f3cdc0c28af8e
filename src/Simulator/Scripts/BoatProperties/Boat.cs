/*
 * Caches the boat's sibling components, tracks its velocity in its own frame and detects when it
 * has run out of battery and come to rest. The rigidbody stays kinematic until one second after
 * Start, so physics only begins then. Update watches the battery's recharging state; once the
 * speed is low it fires OnOutOfBatteryAndStopped a single time and disables the battery, which
 * freezes both charging and discharging.
 */
using UnityEngine;
using UnityEngine.Events;

public class Boat : MonoBehaviour
{
    [SerializeField]
    private Motor _motor;
    [SerializeField]
    private BoatConfiguration _config;
    /// <summary>
    /// Receives the owner component when the battery is empty and the boat has almost stopped.
    /// </summary>
    public UnityEvent<BoatOwnerProperties> OnOutOfBatteryAndStopped;

    private BoatOwnerProperties _boatOwnerProperties;
    private Battery _battery;
    /// <summary>
    /// Latches, so the event fires at most once per boat instance.
    /// </summary>
    private bool _outOfBatteryAndStoppedCalled;

    public Motor Motor
    {
        get
        {
            return _motor;
        }
    }
    public Battery Battery
    {
        get
        {
            return _battery;
        }
    }
    public BoatInputHandler InputHandler { get; private set; }
    public Rigidbody RigidBody { get; private set; }
    public Vector3 LocalVelocity { get; private set; }
    public IPlayer Owner
    {
        get
        {
            return _boatOwnerProperties.Owner;
        }
    }

    void Awake()
    {
        InputHandler = GetComponent<BoatInputHandler>();
        RigidBody = GetComponent<Rigidbody>();
        _boatOwnerProperties = GetComponent<BoatOwnerProperties>();
        _battery = GetComponent<Battery>();

        RigidBody.isKinematic = true;
    }
    void Start()
    {
        // A LeanTween delayed call releases the body to physics one second after Start.
        LeanTween.delayedCall(1, () => RigidBody.isKinematic = false);
    }
    void FixedUpdate()
    {
        // Refreshed every physics step; Floater, Foils and Motor read it, and its z component is
        // the forward speed.
        LocalVelocity = transform.InverseTransformVector(RigidBody.velocity);
    }
    void Update()
    {
        if(_battery.Recharging && !_outOfBatteryAndStoppedCalled)
        {
            // A sqrMagnitude below 10 means a local speed under about 3.16 m/s.
            if(LocalVelocity.sqrMagnitude < 10)
            {
                OnOutOfBatteryAndStopped?.Invoke(_boatOwnerProperties);
                // A disabled battery makes Charge, Discharge and TryDischargePower return early
                // and stops its FixedUpdate.
                _battery.enabled = false;
                _outOfBatteryAndStoppedCalled = true;
            }
        }
    }

    /// <summary>
    /// /// Return the magnitude of the rigidbody's velocity as string (km/h) with given number of decimals
    /// </summary>
    /// <param name="displayMode">Full: The full velocity count with vertical velocity, ExcludeVerical: horizomtal velocity, Absolute: </param>
    /// <param name="numberOfDecimals">The number of decimals to output</param>
    /// <returns></returns>
    public string getVelocityString(SpeedOption displayMode, int numberOfDecimals)
    {
        if (RigidBody == null) return "";
        float velocity = 0f;
        switch (displayMode)
        {
            case SpeedOption.Full:
                // Multiplying by 3.6 converts m/s to km/h.
                velocity = RigidBody.velocity.magnitude * 3.6f;
                break;
            case SpeedOption.ExcludeVerical:
                Vector2 horVel = new Vector2(RigidBody.velocity.x, RigidBody.velocity.z);
                velocity = horVel.magnitude * 3.6f;
                break;
            case SpeedOption.Forward:
                // Signed forward component, which is negative when the boat moves backwards.
                velocity = RigidBody.transform.InverseTransformDirection(RigidBody.velocity).z * 3.6f;
                break;
            case SpeedOption.ForwardAbsolute:
                velocity = Mathf.Abs(RigidBody.transform.InverseTransformDirection(RigidBody.velocity).z) * 3.6f;
                break;
        }

        return velocity.ToString($"N{numberOfDecimals}");
    }
    /// <summary>
    /// Returns the boat's local forward velocity in km/h rounded with given number of decimals
    /// </summary>
    /// <param name="numberOfDecimals">The number of decimals to return</param>
    /// <returns></returns>
    public float GetForwardVelocityKmpH(int numberOfDecimals)
    {
        // Floors rather than rounds: 12.349 km/h with 2 decimals becomes 1234, then 12.34, and
        // -1.231 becomes -124, then -1.24.
        int scaledVelocity = Mathf.FloorToInt(LocalVelocity.z * 3.6f * Mathf.Pow(10, numberOfDecimals));
        float divisor = Mathf.Pow(10, numberOfDecimals);
        return scaledVelocity / divisor;
    }

    public enum SpeedOption
    { 
        Full,
        ExcludeVerical,
        Forward,
        ForwardAbsolute
    }
}
