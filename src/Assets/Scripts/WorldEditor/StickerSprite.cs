/*
 * Sets this Image's sprite once, in Start, to the ShopInventory flag icon at the local Photon
 * player's flag index.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class StickerSprite : MonoBehaviour
{
    [SerializeField, Tooltip("If offline, use this sprite index")]
    private int _defaultIndex;
    [SerializeField, Tooltip("The materials to choose from")]
    private StickerCollection _options;
    [SerializeField]
    private ShopInventory _inventory;

    private void Start()
    {
        int flag = PhotonNetwork.LocalPlayer.GetFlag();
        GetComponent<Image>().sprite = _inventory.GetFlagItems()[flag].Icon;
    }
}
