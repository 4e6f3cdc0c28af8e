/*
 * Shows the owning boat's player name when connected to Photon, and copies the main camera's
 * rotation every frame so the canvas faces the viewer.
 */
using TMPro;
using UnityEngine;

public class SpectatorCanvas : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _nameDisplay;
    private Camera _mainCamera;

    void Start()
    {
        _mainCamera = Camera.main;

        if (Photon.Pun.PhotonNetwork.IsConnected)
        {
            _nameDisplay.text = GetComponentInParent<BoatOwnerProperties>().Owner.NickName;
        }
    }

    void LateUpdate()
    {
        transform.rotation = _mainCamera.transform.rotation;
    }
}
