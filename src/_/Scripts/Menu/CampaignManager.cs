using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages the campaign scene, where the player is in the offline room of the campaign.
/// </summary>
public class CampaignManager : MonoBehaviourPunCallbacks
{
    public static CampaignManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public override void OnLeftRoom()
    {
        SceneManager.LoadScene("Main Menu scene");
    }

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }
}
