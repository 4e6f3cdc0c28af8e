/*
 * Lets the player cycle through the sprites of a StickerCollection with previous and next buttons
 * that wrap at both ends. Apply then publishes the chosen index as a Photon custom property of the
 * local player, under the collection's propertyKey. Browsing changes only the preview until Apply
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using ExitGames.Client.Photon;


public class PlayerPropertySelector : MonoBehaviour
{
    [SerializeField] private Image _display;
    [SerializeField] private StickerCollection _options;
    private int _selectedIndex;
    
    void Start()
    {
        // _selectedIndex starts at 0, so the first sprite is shown and the collection needs at
        // least one sprite.
        _display.sprite = _options.sprites[_selectedIndex];
    }

    public void PreviousOption()
    {
        _selectedIndex--;
        // The index wraps backwards: with 4 sprites, going back from index 0 gives 3.
        if(_selectedIndex < 0)
        {
            _selectedIndex = _options.sprites.Length - 1;
        }
        _display.sprite = _options.sprites[_selectedIndex];
    }

    public void NextOption()
    {
        _selectedIndex++;
        if (_selectedIndex >= _options.sprites.Length)
        {
            _selectedIndex = 0;
        }
        _display.sprite = _options.sprites[_selectedIndex];
    }

    public void Apply()
    {
        // Only the index is sent, as an ExitGames Hashtable, which is the type SetCustomProperties
        // takes.
        Hashtable props = new Hashtable();
        props[_options.propertyKey] = _selectedIndex;
        PhotonNetwork.LocalPlayer.SetCustomProperties(props);
    }
}
