/*
 * Drives a rigidbody boat from axis input. ProcessInput stores throttle and steering in
 * speedInput, and FixedUpdate turns them into forward force, per-axis velocity damping,
 * speed-scaled yaw torque and a steering-wheel angle. Other code must call ProcessInput for the
 * input to change.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Battery))]
public class BoatController : MonoBehaviour {
	public Rigidbody rigidBody;

	public float movementSpeed;
	public float SuperchargeSpeed;
	public float turningSpeed;
	public Vector3 dragMultiplyer;
	public Vector3 speedInput;

	public Battery battery;

	public Transform steeringWheel;
	public float wheelMaxTurn;

    private float speed;
	public float Speed
    {
        get { return speed; }
    }

	public float MaxSpeed
    {
        get { return movementSpeed; }
    }


	// Use this for initialization
	void Start()
    {
		rigidBody = GetComponent<Rigidbody>();
		// Unity drag is zeroed because FixedUpdate damps the local velocity itself through
		// dragMultiplyer.
		rigidBody.drag = 0;
		battery = GetComponent<Battery>();
	}

	public void ProcessInput()
    {
		speedInput = new Vector3(0, Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		if (Input.GetAxis("Jump") > 0)
        {
			// Holding Jump adds SuperchargeSpeed to the throttle, so full Vertical 1 with
			// SuperchargeSpeed 2 gives a force factor of 3.
			speedInput += Vector3.forward * SuperchargeSpeed;
		}
	}


	void FixedUpdate ()
    {
		rigidBody.AddForce(transform.forward * MaxSpeed * speedInput.z);

		Vector3 localVelocity = transform.InverseTransformDirection(rigidBody.velocity);
		localVelocity.x *= dragMultiplyer.x;
		localVelocity.z *= dragMultiplyer.z;
		rigidBody.velocity = transform.TransformDirection(localVelocity);

		speed = rigidBody.velocity.magnitude;

		// Torque scales with the square root of speed, so a stationary boat does not turn.
		rigidBody.AddTorque(Vector3.up * turningSpeed * Mathf.Sqrt(speed) * speedInput.y);

		Vector3 steeringEuler = steeringWheel.localEulerAngles;
		// Maps steering -1..1 to 0..1 for the lerp, so input 0 gives 0.5 and a centred wheel.
		steeringWheel.localEulerAngles = new Vector3(Mathf.Lerp(-wheelMaxTurn, wheelMaxTurn, (speedInput.y + 1) / 2), steeringEuler.y, steeringEuler.z);
	}
}
