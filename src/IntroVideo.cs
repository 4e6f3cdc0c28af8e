/*
 * Plays the intro clip from StreamingAssets at the saved music volume. When the clip ends, or when
 * Skip is called, it asks the loading screen to show the welcome screen.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Video;

[ RequireComponent(typeof(VideoPlayer))]
[RequireComponent(typeof(AudioSource))]
public class IntroVideo : MonoBehaviour
{
    private VideoPlayer _videoPlayer;
    private AudioSource _audioSource;

    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        // Falls back to 0.4 when no music volume has been saved.
        _audioSource.volume = PlayerPrefs.GetFloat(AudioManager.MUSIC_VOLUME_KEY, 0.4f);

        _videoPlayer = GetComponent<VideoPlayer>();
        _videoPlayer.url = Path.Combine(Application.streamingAssetsPath, $"Energy_Boat_Challenge_Intro.mp4");
        _videoPlayer.loopPointReached += (vp) =>
        {
            LoadingScreen.Instance.ShowWelcomeScreen();
        };
    }

    /// <summary>
    /// Skip the introduction.
    /// </summary>
    public void Skip()
    {
        // Pausing stops playback, so the clip-end handler does not also run later.
        _videoPlayer.Pause();
        LoadingScreen.Instance.ShowWelcomeScreen();
    }
}
