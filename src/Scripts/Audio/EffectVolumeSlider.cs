/*
 * Binds a UI slider and a mute/unmute button pair to AudioManager's effect channel. Each change
 * goes both to AudioManager and to PlayerPrefs. Only one of the two buttons is shown at a time,
 * matching the current enabled state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class EffectVolumeSlider : MonoBehaviour
{
    [SerializeField]
    private Button _muteButton;
    [SerializeField]
    private Button _unmuteButton;

    private Slider _slider;

    private void Awake()
    {
        _slider = GetComponent<Slider>();
    }

    private void Start()
    {
        // Without an AudioManager no listeners are attached, so the controls do nothing.
        if (AudioManager.Instance == null)
        {
            return;
        }

        _slider.value = AudioManager.Instance.EffectVolume;

        _muteButton.gameObject.SetActive(AudioManager.Instance.IsEffectEnabled);
        _unmuteButton.gameObject.SetActive(!AudioManager.Instance.IsEffectEnabled);

        _slider.onValueChanged.AddListener(OnSliderChanged);
        _muteButton.onClick.AddListener(Mute);
        _unmuteButton.onClick.AddListener(Unmute);
    }

    /// <summary>
    /// Runs before Start on the first enable and again on each later enable, so the slider shows
    /// the current volume.
    /// </summary>
    private void OnEnable()
    {
        if (AudioManager.Instance != null)
        {
            _slider.value = AudioManager.Instance.EffectVolume;
        }
    }

    private void OnSliderChanged(float value)
    {
        // Applies and saves on every change of the slider value.
        AudioManager.Instance.EffectVolume = value;
        PlayerPrefs.SetFloat(AudioManager.EFFECT_VOLUME_KEY, value);
    }

    private void Mute()
    {
        Debug.Log("Effects muted");
        AudioManager.Instance.IsEffectEnabled = false;
        PlayerPrefs.SetInt(AudioManager.EFFECT_ENABLED_KEY, 0);

        // Swaps the buttons, so only unmute is shown while muted.
        _muteButton.gameObject.SetActive(false);
        _unmuteButton.gameObject.SetActive(true);
    }

    private void Unmute()
    {
        Debug.Log("Effects unmuted");
        AudioManager.Instance.IsEffectEnabled = true;
        PlayerPrefs.SetInt(AudioManager.EFFECT_ENABLED_KEY, 1);

        _unmuteButton.gameObject.SetActive(false);
        _muteButton.gameObject.SetActive(true);
    }
}
