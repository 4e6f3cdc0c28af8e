/*
 * Puts the boat owner's flag texture on this mesh. Awake caches the MeshRenderer; Start, only
 * while connected to Photon, reads the Owner's FlagIndex from the parent BoatOwnerProperties and
 * indexes the ShopInventory flag items with it. Offline, with FlagIndex -1, or if reading the
 * owner throws, the material stays unchanged.
 */
using Photon.Pun;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class Sticker : MonoBehaviour
{
    [SerializeField, Tooltip("If offline, use this material index")]
    private int _defaultIndex;
    [SerializeField, Tooltip("The materials to choose from")]
    private StickerCollection _options;
    [SerializeField]
    private ShopInventory _inventory;
    private BoatOwnerProperties _boatOwnerProperties;
    private MeshRenderer _meshRenderer;

    /// <summary>
    /// Reading .material gives this renderer its own material instance, so only this sticker
    /// changes.
    /// </summary>
    public void SetMaterialTexture(Texture2D texture)
    {
        _meshRenderer.material.mainTexture = texture;
    }

    private void Awake()
    {
        _meshRenderer = GetComponent<MeshRenderer>();
    }

    private void Start()
    {
        int index = 0;
        if (PhotonNetwork.IsConnected)
        {
            _boatOwnerProperties = GetComponentInParent<BoatOwnerProperties>();
            try
            {
                IPlayer player = _boatOwnerProperties.Owner;
                if (player.FlagIndex == -1)
                {
                    return;
                }

                index = player.FlagIndex;
            }
            catch (System.Exception)
            {
                return;
            }
        }
        else
        {
            return;
        }

        _meshRenderer.material.mainTexture = _inventory.GetFlagItems()[index].Icon.texture;
    }
}
