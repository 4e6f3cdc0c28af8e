/*
 * Shows the path object and flips its visibility on each BoatInputHandler.GuideArrowEvent; a
 * spectator in a room gets the path hidden and no subscription.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class GuideArrowObject : MonoBehaviour
{
    [SerializeField] private GameObject _path;

    private void Awake()
    {
        if (PhotonNetwork.InRoom && PlayerUtility.GetLocalPlayer().IsSpectator())
        {
            _path.gameObject.SetActive(false);
            return;
        }
        
        _path.gameObject.SetActive(true);
        BoatInputHandler.GuideArrowEvent += ToggleLine;
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added does nothing, so spectators pass through here
        // harmlessly.
        BoatInputHandler.GuideArrowEvent -= ToggleLine;
    }

    private void ToggleLine()
    {
        _path.gameObject.SetActive(!_path.gameObject.activeInHierarchy);
    }
}
