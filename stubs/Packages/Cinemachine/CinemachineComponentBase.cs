// Stand-in for Cinemachine's CinemachineComponentBase: a stage of a virtual camera's pipeline.
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// Empty here, unlike Cinemachine, whose base class declares abstract pipeline members such as
    /// Stage and MutateCameraState.
    /// </summary>
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }
}
