/*
 * Shows a player's name, flag, battery percentage and disqualification tint on a UI panel. Data
 * comes either directly through Show or from an IPlayer through UpdateDataFromPlayer. Each update
 * compares against the last applied value and writes only when it changed, so repeating the same
 * data leaves the UI untouched.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoDisplay : MonoBehaviour
{
    public Transform Target { get; set; }

    [SerializeField] private TMP_Text _nameText;
    [SerializeField] private Image _flagImage;
    [SerializeField] private Image _logoImage;

    [SerializeField] private Image _batteryImage;
    [SerializeField] private TMP_Text _battery_text;
    [SerializeField] private Gradient _batteryGradient;

    [SerializeField] private List<Image> _colorChangingElements = new List<Image>();
    [SerializeField] private Color _normalColor = Color.white;
    [SerializeField] private Color _disqualifiedColor = Color.white;

    private IPlayer _player;
    private bool _disqualified = false;
    /// <summary>
    /// Starts at -1 so that the first percentage of 0 to 100 differs and gets written.
    /// </summary>
    private int _batteryPercentage = -1;
    /// <summary>
    /// Starts white, like both colour defaults, so with white inspector colours the elements are
    /// never repainted.
    /// </summary>
    private Color _appliedColor = Color.white;

    public void SetPlayer(IPlayer player)
    {
        this._player = player;
        UpdateDataFromPlayer();
    }
    
    public void Show(string playerName, Sprite flag, int batteryPercentage)
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        if (_nameText.text != playerName)
        {
            _nameText.text = playerName;
        }

        if (_flagImage.sprite != flag)
        {
            _flagImage.sprite = flag;
        }

        UpdateBatteryText(batteryPercentage);
        // Show never changes _disqualified; it reapplies the state last read in
        // UpdateDataFromPlayer.
        UpdateColors();
    }

    public void Hide()
    {
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void UpdateDataFromPlayer()
    {
        // Does nothing until SetPlayer has been given a non-null player.
        if (_player == null)
        {
            return;
        }
        
        int batteryPercentage = _player.GetBatteryPercentage();

        UpdateBatteryText(batteryPercentage);

        _disqualified = _player.GetDisqualified();
        
        UpdateColors();
    }

    private void UpdateBatteryText(int batteryPercentage)
    {
        if (_batteryPercentage != batteryPercentage)
        {
            _batteryPercentage = batteryPercentage;
            _battery_text.text = $"{_batteryPercentage}%";
            // For example, 40 samples the gradient at 0.4.
            _batteryImage.color = _batteryGradient.Evaluate(batteryPercentage / 100f);
        }
    }

    private void UpdateColors()
    {
        Color newColor = _disqualified ? _disqualifiedColor : _normalColor;
        if (_appliedColor != newColor)
        {
            for (int i = 0; i < _colorChangingElements.Count; i++)
            {
                _colorChangingElements[i].color = newColor;
            }
            _appliedColor = newColor;
        }
    }

    public void SetBatteryDisplay(bool active)
    {
        _batteryImage.gameObject.SetActive(active);
    }    
}
