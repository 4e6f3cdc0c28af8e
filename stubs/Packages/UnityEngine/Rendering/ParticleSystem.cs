// Stand-in for Unity's ParticleSystem: play state and the module settings the scripts set; no particles are simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only StopEmitting exists here, with Unity's value; Unity also has StopEmittingAndClear.
    /// </summary>
    public enum ParticleSystemStopBehavior
    {
        StopEmitting = 1,
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private MinMaxCurve m_Size = new MinMaxCurve(1f, AnimationCurve.Linear(0f, 0f, 1f, 1f));
        [SerializeField] private List<Transform> m_CollisionPlanes = new List<Transform>();
        private bool m_IsPlaying;

        public bool isPlaying => m_IsPlaying;

        public MainModule main => new MainModule(this);
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(this);
        public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule();
        public CollisionModule collision => new CollisionModule(this);

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Targets(withChildren)) system.m_IsPlaying = true;
        }

        /// <summary>
        /// stopBehavior is ignored: the playing flag clears at once for each target.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem system in Targets(withChildren)) system.m_IsPlaying = false;
        }

        private IEnumerable<ParticleSystem> Targets(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve startSpeed
            {
                get => m_System.m_StartSpeed;
                set => m_System.m_StartSpeed = value;
            }

            public MinMaxCurve startLifetime
            {
                get => m_System.m_StartLifetime;
                set => m_System.m_StartLifetime = value;
            }
        }

        public struct SizeOverLifetimeModule
        {
            private readonly ParticleSystem m_System;

            internal SizeOverLifetimeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve size
            {
                get => m_System.m_Size;
                set => m_System.m_Size = value;
            }
        }

        /// <summary>
        /// Empty here, unlike Unity's module, which has settings such as enabled and x, y and z
        /// forces.
        /// </summary>
        public struct ForceOverLifetimeModule
        {
        }

        public struct CollisionModule
        {
            private readonly ParticleSystem m_System;

            internal CollisionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public void AddPlane(Transform transform) => m_System.m_CollisionPlanes.Add(transform);
        }

        /// <summary>A value that is a constant, or a curve scaled by a multiplier.</summary>
        [System.Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private float m_Constant;
            [SerializeField] private float m_CurveMultiplier;
            [SerializeField] private AnimationCurve m_Curve;

            public MinMaxCurve(float constant)
            {
                m_Constant = constant;
                m_CurveMultiplier = 0f;
                m_Curve = null;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                m_Constant = 0f;
                m_CurveMultiplier = multiplier;
                m_Curve = curve;
            }

            /// <summary>
            /// Only the curve can be read back; Unity's MinMaxCurve also exposes constant,
            /// curveMultiplier and mode.
            /// </summary>
            public AnimationCurve curve => m_Curve;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
