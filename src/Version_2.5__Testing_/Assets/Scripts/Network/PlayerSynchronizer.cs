/*
 * Runs a barrier that lets all clients in a Photon room start something together under a shared
 * sync code. Each client sends a sync request every second until a ready event arrives. Every
 * client records which actor numbers have sent requests with its own code. When that set matches
 * the room's player count, the master client broadcasts a ready event carrying its
 * PhotonNetwork.Time. Each receiver fires SynchronizedEvent with that timestamp the first time it
 * sees a matching ready event. Instance is set in Awake, so other scripts can only call
 * SendSyncRequestEvent after that.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using ExitGames.Client.Photon;

public class PlayerSynchronizer : MonoBehaviourPunCallbacks, IOnEventCallback
{
    public static PlayerSynchronizer Instance { get; private set; }

    [SerializeField] private string _syncEventCode = "sync";

    public UnityEvent<double> SynchronizedEvent;

    /// <summary>
    /// Actor numbers that have sent a request with this client's sync code. Because it is a set,
    /// the repeated retries from one actor count only once.
    /// </summary>
    HashSet<int> _syncedActorNumbers;

    /// <summary>
    /// Set by the first matching ready event. It stops the request loop, and it keeps TrySync and
    /// later ready events from firing again; nothing in this class clears it.
    /// </summary>
    bool _triggered;

    private void Awake()
    {
        Instance = this;

        // The literal "{$scene}" is a placeholder meaning "use the active scene's name as the sync
        // code", so each scene gets its own barrier.
        if (_syncEventCode == "{$scene}")
        {
            _syncEventCode = SceneManager.GetActiveScene().name;
        }

        _syncedActorNumbers = new HashSet<int>();

        // Refreshes the server time so PhotonNetwork.Time is current when the master stamps the
        // ready event.
        PhotonNetwork.FetchServerTimestamp();
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        Debug.Log("A player has left the room. UserId: " + otherPlayer.UserId + " (" + (otherPlayer.IsPlayer() ? "player" : "spectator") + ")");

        // Removing the departed actor and re-checking lets the remaining players finish the
        // barrier. For example, with 3 synced players out of 4, if the unsynced one leaves, the
        // count of 3 now equals PlayerCount 3.
        _syncedActorNumbers.Remove(otherPlayer.ActorNumber);

        Debug.Log(string.Format("Trying to resynchronize remaining players. [{0}/{1}]", _syncedActorNumbers.Count, PhotonNetwork.CurrentRoom.PlayerCount));

        TrySync();
    }

    public void SendSyncRequestEvent()
    {
        StartCoroutine(SendSyncRequestEventLoop());
    }

    private IEnumerator SendSyncRequestEventLoop()
    {
        int retryCount = 0;
        var delay = new WaitForSeconds(1f);

        // Each pass waits 1 second and then sends one request. After 60 unanswered sends, the next
        // check disconnects instead, which gives about a minute before giving up.
        while (!_triggered)
        {
            if (retryCount >= 60)
            {
                Debug.LogError("Player synctonization failed. Disconnecting from server.");
                PhotonNetwork.Disconnect();
                yield break;
            }

            yield return delay;

            Debug.Log("Sending sync request event...");

            object[] content = EventHelper.SetParamsForSyncRequest(PhotonNetwork.LocalPlayer.ActorNumber, _syncEventCode, PlayerUtility.GetLocalPlayer().UserID);

            // ReceiverGroup.All includes the sender, so this client's own request is added to its
            // own set through OnEvent.
            PhotonNetwork.RaiseEvent(EventHelper.SYNC_REQUEST_CODE, content,
                new RaiseEventOptions { Receivers = ReceiverGroup.All }, SendOptions.SendReliable);

            retryCount++;
        }
    }

    private void TrySync()
    {
        // Completion means the distinct requesters equal PlayerCount. For example, actors {1,2,3}
        // in a 3-player room pass this check.
        if (_syncedActorNumbers.Count == PhotonNetwork.CurrentRoom.PlayerCount)
        {
            if (_triggered)
            {
                return;
            }

            // Only the master announces readiness. Other clients keep the same set but just wait
            // for the master's event.
            if (PhotonNetwork.IsMasterClient)
            {
                Debug.Log("PlayerSynchronizer: Synronized " + _syncEventCode + ". Sending sync ready event...");

                object[] content = EventHelper.SetParamsForSyncResult(_syncEventCode, PhotonNetwork.Time, PlayerUtility.GetLocalPlayer().UserID);

                PhotonNetwork.RaiseEvent(EventHelper.SYNC_READY_CODE, content,
                    new RaiseEventOptions { Receivers = ReceiverGroup.All }, SendOptions.SendReliable);
            }
        }
    }

    public void OnEvent(EventData photonEvent)
    {

        if (photonEvent.Code == EventHelper.SYNC_REQUEST_CODE)
        {
            (int actorNumber, string syncEventCode, string senderID) = EventHelper.GetParamsForSyncRequest((object[])photonEvent.CustomData);

            Debug.Log(string.Format("PlayerSynchronizer: Sync request event received with code: {0}. [{1}/{2}], Sender: {3}, actorNumber: {4}", syncEventCode, _syncedActorNumbers.Count, PhotonNetwork.CurrentRoom.PlayerCount, senderID, actorNumber));

            // Requests for a different sync code, such as one from a client still in another
            // scene, are ignored.
            if (_syncEventCode == syncEventCode)
            {
                _syncedActorNumbers.Add(actorNumber);
                TrySync();
                return;
            }
        }
        else if (photonEvent.Code == EventHelper.SYNC_READY_CODE)
        {
            (string syncEventCode, double timestamp, string senderID) = EventHelper.GetParamsForSyncResult((object[])photonEvent.CustomData);

            if (_syncEventCode == syncEventCode)
            {
                if (_triggered)
                {
                    return;
                }

                // The flag is set before the listeners run, so a duplicate ready event from the
                // master's repeated TrySync calls is dropped.
                _triggered = true;
                SynchronizedEvent?.Invoke(timestamp);
                Debug.Log("PlayerSynchronizer: Sync ready event received from " + senderID + " with code: " + syncEventCode + ". Timestamp: " + timestamp + " Local time is: " + PhotonNetwork.Time.ToString());
            }
        }

    }

}
