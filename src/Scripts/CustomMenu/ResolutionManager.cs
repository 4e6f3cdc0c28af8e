/*
 * Fills the resolution dropdown from the serialized size pairs, applies a picked size, then runs a
 * countdown dialog that puts back the previous size and fullscreen flag unless the player confirms
 * in time. The dialog buttons and the coroutine share the _confirmed and _cancelled flags.
 * _cancelled also blocks SetResolution while code, not the player, changes the dropdown value.
 * Awake applies the frame rate cap before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ResolutionManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _confirmDialog;
    [SerializeField]
    private TMP_Dropdown _resolutionDropdown;
    [SerializeField]
    private TMP_Text _countdownText;
    [SerializeField]
    private Vector2Int[] _resolutionOptions;
    [SerializeField]
    private float _waitTime = 10f;
    [SerializeField]
    private int _targetFramerate = 60;

    private bool _confirmed = false;
    private bool _cancelled = false;

    private void Awake()
    {
        Application.targetFrameRate = _targetFramerate;
    }

    private void Start()
    {
        List<string> resolutionTexts = new List<string>();

        foreach (var option in _resolutionOptions)
        {
            resolutionTexts.Add(option.x + "x" + option.y);
        }

        _resolutionDropdown.AddOptions(resolutionTexts);

        string screenSize = Screen.width + "x" + Screen.height;

        // Labels are built as width "x" height at 36, so a 1920 by 1080 screen matches the label
        // "1920x1080".
        int index = _resolutionDropdown.options.FindIndex(data => data.text == screenSize);

        if (index == -1)
        {
            index = 0;
            Debug.LogWarning("Screen resolution changed to an unexpected value! (" + screenSize + ") Reseting it to " + _resolutionDropdown.options[0].text);
        }

        // Raised around the value assignment, so a SetResolution call caused by this code-driven
        // change returns at once instead of resizing and opening the dialog.
        _cancelled = true;
        _resolutionDropdown.value = index;
        _cancelled = false;
    }

    public void SetFullscreen(bool value)
    {
        if (value)
        {
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            Screen.fullScreen = true;
        }
        else
        {
            Screen.fullScreen = false;
        }
    }

    public void SetResolution(TMP_Dropdown dropdown)
    {
        if (_cancelled)
        {
            return;
        }
        // Captured before the change so the coroutine can restore it.
        Vector2Int oldResolution = new Vector2Int(Screen.width, Screen.height);

        // The dropdown index is used directly into _resolutionOptions, relying on the labels
        // having been added in that array's order in Start.
        Vector2Int resolution = _resolutionOptions[dropdown.value];
        Screen.SetResolution(resolution.x, resolution.y, Screen.fullScreen);

        StartCoroutine(ShowResolutionConfirmDialog(oldResolution, Screen.fullScreen));
    }

    public void ConfirmOption()
    {
        _confirmDialog.SetActive(false);
        _confirmed = true;
    }

    public void CancelOption()
    {
        _confirmDialog.SetActive(false);
        _cancelled = true;
    }

    private IEnumerator ShowResolutionConfirmDialog(Vector2Int oldResolution, bool oldFullscreen)
    {
        float time = _waitTime;

        // Cleared so that a click left over from an earlier dialog cannot end this one.
        _confirmed = false;
        _cancelled = false;
        _confirmDialog.SetActive(true);

        while (time > 0)
        {
            // With _waitTime 10 the first frame shows "10", and the shown number then falls as
            // frame time is subtracted.
            _countdownText.text = Mathf.RoundToInt(time).ToString();
            time -= Time.deltaTime;

            if (_confirmed)
            {
                // Changes are kept...
                yield break;
            }

            if (_cancelled)
            {
                // Leaving the loop takes the same revert path as a timeout; only a confirm skips
                // it.
                break;
            }

            yield return 0;
        }

        // Set before the dropdown value is changed at 133, so that change does not call
        // SetResolution again and restart the dialog.
        _cancelled = true;
        _confirmDialog.SetActive(false);

        int index = _resolutionDropdown.options.FindIndex(data => data.text == oldResolution.x + "x" + oldResolution.y);

        if (index == -1)
        {
            index = 0;
            Debug.LogError("Screen resolution changed to an unexpected value! Reseting it to " + _resolutionDropdown.options[0].text);
        }

        _resolutionDropdown.value = index;
        // Restores both the size and the fullscreen flag captured when the change was made.
        Screen.SetResolution(oldResolution.x, oldResolution.y, oldFullscreen);
        _confirmed = false;
        _cancelled = false;
    }
}
