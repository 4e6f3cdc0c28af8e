/*
 * Fills a two-entry screen mode dropdown, selects the entry that matches the current fullscreen
 * state, and passes later picks to ResolutionManager.SetFullscreen, where index 0 means fullscreen
 * and 1 means windowed.
 */
using TMPro;
using UnityEngine;

public class ScreenModeDropdown : MonoBehaviour
{
    [SerializeField]
    private TMP_Dropdown _dropdown;
    [SerializeField]
    private ResolutionManager _resolutionManager;

    void Start()
    {

        _dropdown.options = new System.Collections.Generic.List<TMP_Dropdown.OptionData>
        {
            new("Fullscreen"),
            new("Windowed")
        };

        if (Screen.fullScreen)
        {
            _dropdown.value = 0;
        }
        else
        {
            _dropdown.value = 1;
        }

        // The listener is added after the initial value is set, so the initial selection does not
        // call SetFullscreen.
        _dropdown.onValueChanged.AddListener(OnDropdownValueChanged);
    }

    private void OnDropdownValueChanged(int value)
    {
        _resolutionManager.SetFullscreen(value == 0 ? true : false);
    }
}
