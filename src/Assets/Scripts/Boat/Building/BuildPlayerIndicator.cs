/*
 * Fills one lobby row with a player's flag, name and ready icon. Initialize subscribes the row to
 * that player's ready and destroyed events, so the row follows later changes without polling.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildPlayerIndicator : MonoBehaviour
{
    [SerializeField]
    Image _flagImage;

    [SerializeField]
    GameObject _ReadyIcon;

    [SerializeField]
    TMP_Text _nameText;

    [SerializeField]
    ShopInventory _inventory;

    BuildPlayerManager _player;

    public void Initialize(BuildPlayerManager player)
    {
        _player = player;
        Debug.Log("Initializing " + player.photonView.Owner.NickName);
        // The name is struck through and the ready icon cleared once the player's object reports
        // that it was destroyed.
        _player.OnReadyStateUpdatedEvent += SetReadyState;
        _player.OnDestroyedEvent += SetDisconnectedState;
        IPlayer p = PlayerUtility.GetPlayer(PlayerWrapper.Wrap(player.photonView.Owner).UserID);
        // The player's stored flag index must be valid for the shop's flag list, or this lookup
        // throws.
        _flagImage.sprite = _inventory.GetFlagItems()[p.GetMultiplayerFlagIndex()].Icon;
        _nameText.text = p.NickName;
        _ReadyIcon.SetActive(false);

    }

    void SetReadyState(bool ready)
    {
        _ReadyIcon.SetActive(ready);
    }

    void SetDisconnectedState() 
    {
        _nameText.fontStyle = TMPro.FontStyles.Strikethrough;
        _ReadyIcon.SetActive(false);
    }
}
