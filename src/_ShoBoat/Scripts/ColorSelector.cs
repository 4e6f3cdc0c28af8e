/*
 * Lets the player preview colors on the Paintable materials under _preview and then confirm one,
 * keeping the previewed index apart from the confirmed index. Start wires each button to
 * PreviewColor with that button's index, ResetColor returns to the confirmed index, and
 * ConfirmColor publishes the index in the local player's custom properties under the collection's
 * PropertyKey. RefreshTarget has to run again whenever the preview's parts change, as
 * HullSelectorSO does after a hull change.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;

/// <summary>
/// Functionality for selecting and choosing a player color from a preview.
/// </summary>
public class ColorSelector : MonoBehaviour
{
    [SerializeField]
    private GameObject _preview;

    [SerializeField]
    private ColorCollection _colorOptions;

    [SerializeField]
    private Button[] _buttons;

    private Material[] _materials;

    private int _confirmedColor;
    private int _previewColor;

    private void Awake()
    {
        _confirmedColor = 0;
        _previewColor = 0;

        RefreshTarget();
    }

    private void Start()
    {
        //Handle the coloring of the nav buttons
        if (_buttons.Length == _colorOptions.Options.Length)
        {
            for(int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].image.color = _colorOptions.Options[i];
                // Copying the loop variable gives each listener its own index, instead of the
                // value i holds after the loop ends.
                int indexToCall = i;
                _buttons[i].onClick.AddListener( () => { PreviewColor(indexToCall); });
            }
        }
        else
        {
            Debug.LogError($"Inconsistent number of color options. Can not color buttons for {name} because there are {_colorOptions.Options.Length} options in the selected asset and {_buttons.Length} buttons on the UI");
        }
    }

    /// <summary>
    /// Sets the current selected color and preview materials update with it.
    /// </summary>
    /// <param name="index">The index of the selected option of the Color Options</param>
    public void PreviewColor(int index)
    {
        _previewColor = index;
        foreach (var item in _materials)
        {
            item.color = _colorOptions.Options[_previewColor];
        }
    }

    public void ResetColor()
    {
        _previewColor = _confirmedColor;
        foreach (var item in _materials)
        {
            item.color = _colorOptions.Options[_previewColor];
        }
    }

    public void ConfirmColor()
    {
        _confirmedColor = _previewColor;

        Hashtable hashtable = new Hashtable();
        hashtable[_colorOptions.PropertyKey] = _confirmedColor;

        PlayerUtility.GetLocalPlayer().SetCustomProperties(hashtable);
    }

    public void RefreshTarget()
    {
        // Materials are collected once here and painted with the current preview color, so
        // PreviewColor and ResetColor only touch this cached list.
        Paintable[] hierarchy = _preview.GetComponentsInChildren<Paintable>();
        Material[] mats = new Material[hierarchy.Length];
        for (int i = 0; i < hierarchy.Length; i++)
        {
            mats[i] = hierarchy[i].Material;
            mats[i].color = _colorOptions.Options[_previewColor];
        }
        _materials = mats;
    }


    [ContextMenu("Collect buttons from children")]
    public void CollectButtonsFromChildren()
    {
        _buttons = GetComponentsInChildren<Button>();
    }
}
