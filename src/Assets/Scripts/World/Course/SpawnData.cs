/*
 * Asset, created from the Simulator menu, that supplies prefabs to spawn. The player prefab is
 * playerPrefab only while in a Photon room in campaign mode, and legacyPlayerPrefab otherwise;
 * GetBotPrefab returns botPrefab in every branch.
 */
using UnityEngine;
using Photon.Pun;

[CreateAssetMenu(menuName = "Simulator/Player spawn data")]
public class SpawnData : ScriptableObject
{
    public GameObject legacyPlayerPrefab;
    public GameObject playerPrefab;
    public GameObject spectatorPrefab;
    public GameObject legacyBotPrefab;
    public GameObject botPrefab;

    public GameObject GetPlayerPrefab()
    {
        if(PhotonNetwork.InRoom)
        {
            if (RoomPropertiesUtility.IsCampaignMode())
                return playerPrefab;
            else
                return legacyPlayerPrefab;
        }            
        else
            return legacyPlayerPrefab;
    }

    public GameObject GetBotPrefab()
    {
        if (PhotonNetwork.InRoom)
        {
            if (RoomPropertiesUtility.IsCampaignMode())
                return botPrefab;
            else
                return botPrefab;
        }
        else
            return botPrefab;
    }
}
