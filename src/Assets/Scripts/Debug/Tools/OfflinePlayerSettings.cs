/*
 * Caps the frame rate at 60 on Start when the inspector flag is set.
 */
using UnityEngine;


public class OfflinePlayerSettings : MonoBehaviour
{
    [SerializeField]
    private bool _limitFramerate;

    private void Start()
    {
        if (_limitFramerate)
        {
            Application.targetFrameRate = 60;
        }
    }
}
