/*
 * Binds a UI slider and a mute/unmute button pair to AudioManager's music channel. Each change
 * goes both to AudioManager and to PlayerPrefs. Only one of the two buttons is visible at a time,
 * matching the current enabled state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class MusicVolumeSlider : MonoBehaviour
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

        _slider.value = AudioManager.Instance.MusicVolume;

        _muteButton.gameObject.SetActive(AudioManager.Instance.IsMusicEnabled);
        _unmuteButton.gameObject.SetActive(!AudioManager.Instance.IsMusicEnabled);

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
            _slider.value = AudioManager.Instance.MusicVolume;
        }
    }

    private void OnSliderChanged(float value)
    {
        // Applies and saves on every change of the slider value.
        AudioManager.Instance.MusicVolume = value;
        PlayerPrefs.SetFloat(AudioManager.MUSIC_VOLUME_KEY, value);
    }

    private void Mute()
    {
        Debug.Log("Music muted");
        AudioManager.Instance.IsMusicEnabled = false;
        PlayerPrefs.SetInt(AudioManager.MUSIC_ENABLED_KEY, 0);

        _muteButton.gameObject.SetActive(false);
        _unmuteButton.gameObject.SetActive(true);
    }

    private void Unmute()
    {
        Debug.Log("Music unmuted");
        AudioManager.Instance.IsMusicEnabled = true;
        PlayerPrefs.SetInt(AudioManager.MUSIC_ENABLED_KEY, 1);

        // Swaps the buttons, so only mute is shown while music plays.
        _unmuteButton.gameObject.SetActive(false);
        _muteButton.gameObject.SetActive(true);
    }
}
