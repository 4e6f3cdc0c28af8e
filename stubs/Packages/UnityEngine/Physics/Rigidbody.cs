// Stand-in for Unity's Rigidbody: forces gathered between fixed steps and integrated on each step (explicit Euler,
// gravity, linear and angular drag); no collisions. The inertia is taken as the mass about every axis.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5,
    }

    public class Rigidbody : Component
    {
        // Unity's default limit on the spin, in radians per second.
        private const float MaxAngularVelocity = 7f;

        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        /// <summary>
        /// Stays the local origin until set in this stub; Unity computes it from the attached
        /// colliders.
        /// </summary>
        [SerializeField] private Vector3 m_CenterOfMass;
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;

        // Accumulated until the next fixed step: accelerations (applied over dt) and velocity changes (applied at once).
        private Vector3 m_Acceleration;
        private Vector3 m_VelocityChange;
        private Vector3 m_AngularAcceleration;
        private Vector3 m_AngularVelocityChange;

        static Rigidbody()
        {
            EngineLoop.PhysicsStepped += StepAll;
        }

        public float mass
        {
            get => m_Mass;
            set => m_Mass = Mathf.Max(value, 1e-7f);
        }

        public float drag { get => m_Drag; set => m_Drag = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }

        /// <summary>Centre of mass in the body's local space.</summary>
        public Vector3 centerOfMass { get => m_CenterOfMass; set => m_CenterOfMass = value; }

        private Vector3 WorldCenterOfMass => transform.TransformPoint(m_CenterOfMass);

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }

        /// <summary>Angular velocity in radians per second, world space.</summary>
        public Vector3 angularVelocity => m_AngularVelocity;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Acceleration += force / m_Mass; break;
                case ForceMode.Acceleration: m_Acceleration += force; break;
                case ForceMode.Impulse: m_VelocityChange += force / m_Mass; break;
                case ForceMode.VelocityChange: m_VelocityChange += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force) => AddForce(transform.TransformDirection(force), ForceMode.Force);

        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_AngularAcceleration += torque / m_Mass; break;
                case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
                case ForceMode.Impulse: m_AngularVelocityChange += torque / m_Mass; break;
                case ForceMode.VelocityChange: m_AngularVelocityChange += torque; break;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForceAtPosition(force, position, ForceMode.Force);

        /// <summary>The force at its point of action: a force through the centre of mass plus the torque about it.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - WorldCenterOfMass, force), mode);
        }

        private static void StepAll()
        {
            float dt = Time.fixedDeltaTime;
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Object found in FindActive(typeof(Rigidbody))) bodies.Add((Rigidbody)found);
            foreach (Rigidbody body in bodies) body.Step(dt);
        }

        private void Step(float dt)
        {
            if (m_IsKinematic)
            {
                ClearForces();
                return;
            }

            Vector3 acceleration = m_Acceleration + (m_UseGravity ? Physics.gravity : Vector3.zero);
            m_Velocity += acceleration * dt + m_VelocityChange;
            m_Velocity *= 1f / (1f + m_Drag * dt);

            m_AngularVelocity += m_AngularAcceleration * dt + m_AngularVelocityChange;
            m_AngularVelocity *= 1f / (1f + m_AngularDrag * dt);
            if (m_AngularVelocity.sqrMagnitude > MaxAngularVelocity * MaxAngularVelocity)
            {
                m_AngularVelocity = m_AngularVelocity.normalized * MaxAngularVelocity;
            }
            ClearForces();

            // The body turns about its centre of mass, which then moves with the velocity.
            Vector3 center = WorldCenterOfMass;
            Quaternion turn = Quaternion.identity;
            float speed = m_AngularVelocity.magnitude;
            if (speed > 0f) turn = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity / speed);
            Transform t = transform;
            Vector3 offset = t.position - center;
            t.rotation = turn * t.rotation;
            t.position = center + m_Velocity * dt + turn * offset;
        }

        private void ClearForces()
        {
            m_Acceleration = Vector3.zero;
            m_VelocityChange = Vector3.zero;
            m_AngularAcceleration = Vector3.zero;
            m_AngularVelocityChange = Vector3.zero;
        }
    }
}
