/*
 * Routes Cinemachine's axis input through GetAxisCustom, so the mouse turns the camera only while
 * Fire1 is held; other axes pass straight to Unity's input manager.
 */
using Cinemachine;
using UnityEngine;

public class FreeLookCameraController : MonoBehaviour
{
    private void Start()
    {
        CinemachineCore.GetInputAxis = GetAxisCustom;
    }

    public float GetAxisCustom(string axisName)
    {
        if (axisName == "Mouse X")
        {
            if (Input.GetAxis("Fire1") > 0)
            {
                return Input.GetAxis("Mouse X");
            }

            return 0;
        }
        else if (axisName == "Mouse Y")
        {
            if (Input.GetAxis("Fire1") > 0)
            {
                return Input.GetAxis("Mouse Y");
            }

            return 0;
        }

        return Input.GetAxis(axisName);
    }
}
