/*
 * Sets Time.timeScale to 0 while this object is enabled and back to 1 when it is disabled, but
 * only in Photon offline mode. Online sessions keep time running.
 */
using UnityEngine;
using Photon.Pun;


public class PauseController : MonoBehaviour
{
    private void OnEnable()
    {
        if (PhotonNetwork.OfflineMode)
        {
            Time.timeScale = 0f;   // Pause
        }
    }

    private void OnDisable()
    {
        if (PhotonNetwork.OfflineMode)
        {
            Time.timeScale = 1f;   // Unpause
        }
    }
}
