// Stand-in for Cinemachine's CinemachineCore: the input axis source that camera controllers read.
using UnityEngine;

namespace Cinemachine
{
    public sealed class CinemachineCore
    {
        public delegate float AxisInputDelegate(string axisName);

        public static AxisInputDelegate GetInputAxis = Input.GetAxis;

        static CinemachineCore()
        {
            EngineLoop.Reset += () => GetInputAxis = Input.GetAxis;
        }
    }
}
