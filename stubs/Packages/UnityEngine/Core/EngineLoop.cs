// Stand-in for Unity's player loop hooks: the points in each frame where packages that Unity drives
// (Photon's dispatch, LeanTween, web requests, Cinemachine's brain) do their work, and the reset of all static
// state that a fresh start needs.
using System;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        /// <summary>Raised once a frame, after Time has advanced and before any script's Update.</summary>
        internal static event Action FrameStarted;

        /// <summary>Raised by Host.Reset: every stand-in clears its static state here.</summary>
        internal static event Action Reset;

        /// <summary>Raised after the FixedUpdates of each fixed step, where physics integrates.</summary>
        internal static event Action PhysicsStepped;

        /// <summary>Raised after the scripts' LateUpdate, where the cameras are placed.</summary>
        internal static event Action LateUpdated;

        /// <summary>An exception from one package's work is logged, as Unity logs it, and the frame goes on.</summary>
        internal static void RaiseFrameStarted()
        {
            foreach (Action work in FrameStarted?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    work();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        internal static void RaisePhysicsStepped() => PhysicsStepped?.Invoke();

        internal static void RaiseLateUpdated() => LateUpdated?.Invoke();

        internal static void RaiseReset() => Reset?.Invoke();
    }
}
