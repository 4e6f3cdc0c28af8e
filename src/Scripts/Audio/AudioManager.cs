/*
 * Single audio manager with one AudioSource for music and one for effects. The first instance
 * survives scene loads and reads volume and enabled state from PlayerPrefs, while any later
 * instance destroys its own GameObject. The properties read and write the sources directly and
 * persist nothing; the slider components do the persisting. The static PlayMusic and
 * PlaySoundEffect forward to the instance, and they only log a warning when no instance exists.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and null before then.
    /// </summary>
    public static AudioManager Instance = null;

    /// <summary>
    /// PlayerPrefs keys shared with the slider components.
    /// </summary>
    public static readonly string MUSIC_VOLUME_KEY = "music volume";
    public static readonly string MUSIC_ENABLED_KEY = "music enabled";
    public static readonly string EFFECT_VOLUME_KEY = "effect volume";
    public static readonly string EFFECT_ENABLED_KEY = "effect enabled";

    [SerializeField]
    private AudioSource _musicSource;
    [SerializeField]
    private AudioSource _effectSource;

    #region Mixer getters and setters
    public float MusicVolume
    {
        get
        {
            return _musicSource.volume;
        }
        set
        {
            _musicSource.volume = value;
        }
    }
    public float EffectVolume
    {
        get
        {
            return _effectSource.volume;
        }
        set
        {
            _effectSource.volume = value;
        }
    }

    public bool IsMusicEnabled
    {
        get
        {
            // Enabled is the inverse of the source's mute flag.
            return !_musicSource.mute;
        }
        set
        {
            _musicSource.mute = !value;
        }
    }

    public bool IsEffectEnabled
    {
        get
        {
            return !_effectSource.mute;
        }
        set
        {
            _effectSource.mute = !value;
        }
    }
    #endregion

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Duplicates return here, before DontDestroyOnLoad or the settings load.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        MusicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 0.4f);
        // Stored as 1 for on and 0 for off. A missing key defaults to on, and any value other than
        // 1 counts as off.
        IsMusicEnabled = (PlayerPrefs.GetInt(MUSIC_ENABLED_KEY, 1) == 1) ? true : false;

        EffectVolume = PlayerPrefs.GetFloat(EFFECT_VOLUME_KEY, 0.4f);
        IsEffectEnabled = (PlayerPrefs.GetInt(EFFECT_ENABLED_KEY, 1) == 1) ? true : false;
    }

    private void PlayMusicInternal(AudioClip music)
    {
        // Requesting the clip already assigned does nothing, so the current music is not
        // restarted.
        if (_musicSource.clip != music)
        {
            // Fades to silence over one second, then swaps the clip and restores the volume that
            // was saved when this call was made. A null clip leaves the source stopped.
            float initialVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 0.4f);
            LeanTween.value(gameObject, (float value) =>
            {
                _musicSource.volume = value;
            }, _musicSource.volume, 0f, 1.0f).setOnComplete(()=> 
            {
                _musicSource.clip = music;
                _musicSource.volume = initialVolume;
                if (music != null)
                    _musicSource.Play();
            });
        }
    }

    private void PlaySoundEffectInternal(AudioClip clip, float pich = 1f)
    {
        // Pitch is set on the shared effect source on every call, and the default of 1 resets it.
        _effectSource.pitch = pich;
        _effectSource.PlayOneShot(clip);
    }

    public static void PlayMusic(AudioClip music)
    {
        if (Instance == null)
        {
            Debug.LogWarning("Audiomanager instance is not available.");
            return;
        }
        Instance.PlayMusicInternal(music);
    }

    public static void PlaySoundEffect(AudioClip clip, float pich = 1f)
    {
        if (Instance == null)
        {
            Debug.LogWarning("Audiomanager instance is not available.");
            return;
        }
        Instance.PlaySoundEffectInternal(clip, pich);
    }

    public void TestEffect(AudioClip clip)
    {
        // Instance method that forwards to the static PlaySoundEffect at the default pitch.
        PlaySoundEffect(clip);
    }
}
