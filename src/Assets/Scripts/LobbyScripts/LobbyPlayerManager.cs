/*
 * Drives one lobby row for a Photon player: its name, host tag, kick button, ready icon and role
 * icon. Each client's copy of a row registers with LobbyManager in Start and keeps its own Ready
 * value. The owner sends ready and role changes by RPC to every client, and each receiving copy
 * updates its icon and asks LobbyManager to recompute the lobby's ready state. A row that belongs
 * to someone else first takes its ready value from the owner's "ready" custom property.
 */
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LobbyPlayerManager : MonoBehaviourPunCallbacks
{
    #region Public Properties
    public bool Ready { get; private set; }
    #endregion

    #region Public Fields
    [Tooltip("The local player instance. Use this to know if the local player is represented in the Scene")]
    public static LobbyPlayerManager LocalPlayerInstance;


    [SerializeField]
    public TMP_Text _nameText;
    [SerializeField]
    public GameObject _kickButton;

    [SerializeField] GameObject _readyIcon;
    [SerializeField] Image _roleImage;
    [SerializeField] Sprite _spectatorIcon;
    [SerializeField] ShopInventory _inventory;
    #endregion


    #region Private Methods
    void Awake()
    {
        if (photonView.IsMine)
        {
            // Only the row owned by this client becomes the static local instance.
            LocalPlayerInstance = this;
        }
        Ready = false;
        _readyIcon.SetActive(Ready);
    }

    void Start()
    {
        UpdateNameDisplay();
        UpdateControls();
        LobbyManager.Instance.RegisterPlayerInstance(this);

        if (photonView.IsMine)
        {
            // The host starts out ready and everyone else starts out not ready.
            Ready = PhotonNetwork.IsMasterClient;
            ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable
            {
                ["ready"] = Ready
            };
            PhotonNetwork.LocalPlayer.SetCustomProperties(props);
            // The RPC reaches all clients including this one, so the local Ready and icon are also
            // set through SetReadyState.
            SendReadyState(Ready);
        }
        else
        {
            // A missing "ready" property gives null, which falls back to false.
            Ready = (bool?)this.photonView.Owner.CustomProperties["ready"] ?? false;
            _readyIcon.SetActive(Ready);
            LobbyManager.Instance.UpdateReadyState();
        }
        UpdateRole();
    }

    #endregion


    #region Public Methods

    public void UpdateNameDisplay()
    {
        _nameText.text = this.photonView.Owner.NickName;
        if (photonView.IsMine)
            _nameText.fontStyle = FontStyles.Bold;
        else
            _nameText.fontStyle = FontStyles.Normal;
        if (photonView.Owner.IsMasterClient)
        {
            _nameText.text += " <b>(Host)</b>"; 
        }
    }

    public void UpdateControls()
    {
        if (!photonView.IsMine)
        {
            // A kick button appears only on other players' rows, and only when the local client is
            // the host.
            _kickButton.SetActive(PhotonNetwork.IsMasterClient);
        }
        else
        {
            _kickButton.SetActive(false);
        }
    }

    public void UpdateRoleForAllTo(string role)
    {
        photonView.RPC("UpdateRoleRPC", RpcTarget.All, role);
    }

    public void UpdateRoleTo(string role)
    {
        if (role == PlayerModeExtension.PLAYER_STRING)
        {
            // Player rows show the icon of the flag the owner chose, found by the flag index in
            // the owner's properties.
            _roleImage.sprite = _inventory.GetFlagItems()[photonView.Owner.GetFlag()].Icon;
        }
        else
        {
            _roleImage.sprite = _spectatorIcon;
        }
    }

    public void UpdateRole()
    {
        UpdateRoleTo(photonView.Owner.GetMode());
    }

    public void KickPlayer()
    {
        LobbyManager.Instance.KickPlayer(this.photonView.Owner);
    }

    public void SendReadyState(bool ready)
    {
        PhotonNetwork.LocalPlayer.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { ["ready"] = ready });
        photonView.RPC("SetReadyState", RpcTarget.All, ready);
    }

    public void ShowLoadingScreenToAll(string message)
    {
        photonView.RPC("ShowLoadingScreen", RpcTarget.Others, message);
    }
    #endregion

    #region Private RPC Methods
    [PunRPC]
    public void SetReadyState(bool ready)
    {
        Ready = ready;
        _readyIcon.SetActive(Ready);
        LobbyManager.Instance.UpdateReadyState();
    }

    [PunRPC]
    public void ShowLoadingScreen(string message)
    {
        // Each client applies its own property selectors before fading, so its choices are saved
        // before the scene changes.
        LobbyManager.Instance.ApplyProperties();
        LoadingScreen.Instance.FadeIn(message);
    }

    [PunRPC]
    public void UpdateRoleRPC(string role)
    {
        UpdateRoleTo(role);
    }
    #endregion
}
