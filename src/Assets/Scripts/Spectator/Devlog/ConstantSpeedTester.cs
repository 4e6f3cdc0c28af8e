/*
 * Drives a Rigidbody from buttons named w, s, a and d, applying the stored force and torque as
 * velocity changes every physics step. Releasing a key does not clear them, so the last direction
 * keeps being applied.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ConstantSpeedTester : MonoBehaviour
{
    [SerializeField]
    private float _speed = 1;
    [SerializeField]
    private float _turningSpeed = 1;
    private Rigidbody _rigidBody;
    private Vector3 _force;
    private Vector3 _torque;

    private void Awake()
    {
        _rigidBody = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (Input.GetButton("w"))
        {
            // Uses world axes, not the body's facing; for example, a speed of 36 gives (0,0,10).
            _force = Vector3.forward * _speed / 3.6f;
        }
        if (Input.GetButton("s"))
        {
            _force = Vector3.back * _speed / 3.6f;
        }
        if (Input.GetButton("a"))
        {
            _torque = Vector3.up * _turningSpeed;
        }
        if (Input.GetButton("d"))
        {
            _torque = Vector3.up * -_turningSpeed;
        }
    }

    private void FixedUpdate()
    {
        _rigidBody.AddForce(_force, ForceMode.VelocityChange);
        _rigidBody.AddTorque(_torque, ForceMode.VelocityChange);
    }
}
