/*
 * Links a networked Boat to the local player's camera, HUD and course, and sends race results to
 * every client. Awake marks the locally owned, enabled instance, and Start, only on the owner,
 * asks for a sync, turns on the camera, hooks up the HUD and finishes the course when the battery
 * runs out. The two Show…ForAll methods freeze input and send the result by RPC, and each client
 * builds a PlayerResult from it for the HUD.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Boat))]
public class PlayerManager : MonoBehaviourPunCallbacks
{
    #region Public Fields
    [Tooltip("The local player instance. Use this to know if the local player is represented in the Scene")]
    public static PlayerManager LocalPlayerInstance;
    #endregion


    #region Private Fields
    [SerializeField] GameObject _virtualCamera;
    private Boat _boat;
    #endregion

    #region Private Methods
    void Awake()
    {
        // A disabled component or a remote copy never becomes the local instance.
        if (this.enabled && photonView.IsMine)
        {
            Debug.Log("Local player instance is set to: " + name);
            PlayerManager.LocalPlayerInstance = this;            
        }
        _boat = GetComponent<Boat>();
    }

    void Start()
    {
        if (photonView.IsMine)
        {
            if (PhotonNetwork.InRoom)
                PlayerSynchronizer.Instance.SendSyncRequestEvent();

            if (_virtualCamera != null)
            {
                _virtualCamera.SetActive(true);
            }
            else
            {
                Debug.LogError("<Color=Red><a>Missing</a></Color> Cinemachine Virtual Camera on playerPrefab.", this);
            }

            if (HUD.Instance != null)
            {
                HUD.Instance.Initialize(_boat);
            }
            else
            {
                Debug.LogError("<Color=Red><a>Missing</a></Color> HUD instance in scene.", this);
            }
            // When the boat stops with an empty battery, the course is finished for its owner with
            // the flag set to true, if a course exists.
            _boat.OnOutOfBatteryAndStopped.AddListener(
                (BoatOwnerProperties ownerProperties) =>
                {
                    if (Course.Instance != null)
                    {
                        Course.Instance.Finish(ownerProperties, true);
                    }
                }
                );
        }
    }
    #endregion

    #region Public Methods
    public void ShowTimeResultForAll(double time, double penalty, bool disqualified)
    {
        // Input is unlocked but disabled, so the boat takes no more commands after the result is
        // sent.
        _boat.InputHandler.IsLocked = false;
        _boat.InputHandler.IsInputEnabled = false;
        // AllViaServer sends the RPC through the server to every client, including the sender. The
        // value passed as maxSpeed is the boat's forward speed in km/h at the time of the call.
        photonView.RPC("ShowTimeResultRPC", RpcTarget.AllViaServer, time, penalty, _boat.GetForwardVelocityKmpH(2), disqualified);
    }

    public void ShowSpeedResultForAll(double time, double penalty, bool disqualified)
    {
        _boat.InputHandler.IsLocked = false;
        _boat.InputHandler.IsInputEnabled = false;
        photonView.RPC("ShowSpeedResultRPC", RpcTarget.AllViaServer, time, penalty, _boat.GetForwardVelocityKmpH(2), disqualified);
    }
    #endregion

    #region Private RPC Methods
    [PunRPC]
    public void ShowTimeResultRPC(double time, double penalty, float maxSpeed, bool disqualified)
    {
        IPlayer player = _boat.Owner;
        Debug.Log("Player data registered: " + player.NickName + " (" + player.UserID + ")");
        // Each client builds the same TIME result from the RPC arguments and registers it under
        // the boat's owner.
        PlayerResult playerResult = new PlayerResult(player, time, penalty, maxSpeed, disqualified, Course.ResultType.TIME);
        HUD.Instance.RegisterResult(_boat.Owner, playerResult);
    }

    [PunRPC]
    public void ShowSpeedResultRPC(double time, double penalty, float maxSpeed, bool disqualified)
    {
        IPlayer player = _boat.Owner;
        Debug.Log("Player data registered: " + player.NickName + " (" + player.UserID + ")");
        // The same as the TIME handler except that the result type is MAX_SPEED.
        PlayerResult playerResult = new PlayerResult(player, time, penalty, maxSpeed, disqualified, Course.ResultType.MAX_SPEED);
        HUD.Instance.RegisterResult(_boat.Owner, playerResult);
    }
    #endregion
}
