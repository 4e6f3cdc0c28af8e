/*
 * Acts as the per-player network object of the build phase and tracks its ready flag. The owner's
 * copy registers itself as LocalPlayerInstance, starts not ready for players and ready otherwise,
 * stores the flag in its Photon custom properties, broadcasts it by RPC and sends a sync request.
 * Remote copies read the flag from the owner's custom properties. SetReadyStateRPC updates every
 * copy, lets the master client notify BuildingManagerSO, and raises OnReadyStateUpdatedEvent.
 */
using System;
using System.Linq;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;


public class BuildPlayerManager : MonoBehaviourPun
{
    #region static

    public static BuildPlayerManager LocalPlayerInstance;

    #endregion

    #region public fields

    public bool Ready { get; private set; }

    public event Action<bool> OnReadyStateUpdatedEvent;
    public event Action OnDestroyedEvent;

    #endregion

    #region mono behaviour


    private void Awake()
    {
        if (photonView.IsMine)
        {
            // Only the owned view claims the static slot, and OnDestroy clears it only in the same
            // case.
            LocalPlayerInstance = this;
        }
    }

    void Start()
    {
        if (photonView.IsMine)
        {

            // Anything that is not a player mode starts as ready.
            if (PlayerModeExtension.IsPlayer(photonView.Owner))
            {
                Ready = false;
            }
            else
            {
                Ready = true;
            }
            // Also stored in custom properties, so copies created later read it at 670 instead of
            // depending on the RPC.
            Hashtable hashtable = new Hashtable() { { "ready", Ready } };
            PhotonNetwork.LocalPlayer.SetCustomProperties(hashtable);

            SendReadyState(Ready);

            // The host now chooses the positions of players
            PlayerSynchronizer.Instance.SendSyncRequestEvent();
        }
        else
        {
            // A missing "ready" key gives null, which falls back to false.
            Ready = (bool?)photonView.Owner.CustomProperties["ready"] ?? false;

            BuildingManagerSO.Instance.OnPlayerReady();
        }

        gameObject.name += "[" + photonView.Owner.NickName + "]";
    }

    private void OnDestroy()
    {
        if (photonView.IsMine)
        {
            LocalPlayerInstance = null;
        }
        OnDestroyedEvent?.Invoke();
    }

    #endregion

    #region public methods

    public void SendReadyState(bool ready)
    {
        // Properties are applied on the sending side before the RPC goes out to all clients.
        BuildingManagerSO.Instance.ApplyPropertiesToPlayer();
        photonView.RPC("SetReadyStateRPC", RpcTarget.All, ready);
    }

    public void ShowLoadingScreenToAll(string message)
    {
        // Sent to Others only, so the caller does not fade its own screen.
        photonView.RPC("ShowLoadingScreen", RpcTarget.Others, message);
    }

    #endregion

    #region private RPCs

    [PunRPC]
    public void SetReadyStateRPC(bool ready)
    {
        Debug.Log($"Ready state updated for {photonView.Owner}. New value is: {ready}");
        Ready = ready;

        // Only the master client re-checks readiness, but every client raises the event below.
        if (PhotonNetwork.IsMasterClient)
        {
            BuildingManagerSO.Instance.OnPlayerReady();
        }

        OnReadyStateUpdatedEvent?.Invoke(Ready);
    }

    [PunRPC]
    public void ShowLoadingScreen(string message)
    {
        LoadingScreen.Instance.FadeIn(message);
    }

    #endregion
}
