/*
 * Tests the pause menu, the guide arrow setting, the audio manager with its volume controls, and
 * the resolution and screen mode settings. Timing checks use Seconds, so the music fade and the
 * ten-second resolution countdown are measured in frames. Components that read their serialized
 * fields when enabled are built on inactive objects.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : MenusTests
{
    /// <summary>
    /// Builds a pause menu with every button and toggle filled; confirmLeave goes into
    /// _confirmLeave, and the leave test keeps it true and answers through the popup.
    /// </summary>
    private static PauseMenu NewPauseMenu(bool confirmLeave = true) => Build<PauseMenu>("_menuPanel", new GameObject("Panel"),
        "_menuWindow", new GameObject("Window"), "_menuButton", Add<Button>(), "_showTutorial", Add<Toggle>(),
        "_showGuideArrow", Add<Toggle>(), "_continueButton", Add<Button>(), "_restartButton", Add<Button>(),
        "_leaveButton", Add<Button>(), "_confirmLeave", confirmLeave);

    private static void Click(object owner, string button) => Assert.True(Host.Click(Get<Button>(owner, button)));

    [Fact]
    public void ThePauseMenuOpensFromItsButtonAndContinueClosesIt()
    {
        PauseMenu menu = NewPauseMenu();
        GameObject panel = Get<GameObject>(menu, "_menuPanel");
        Assert.False(panel.activeSelf);

        // Opening the menu shows the panel and hides both the menu button and the restart button.
        Click(menu, "_menuButton");
        Assert.True(panel.activeSelf);
        Assert.False(Get<Button>(menu, "_menuButton").gameObject.activeSelf);
        Assert.False(Get<Button>(menu, "_restartButton").gameObject.activeSelf);
        Click(menu, "_continueButton");

        Assert.False(panel.activeSelf);
        Assert.True(Get<Button>(menu, "_menuButton").gameObject.activeSelf);
    }

    [Fact]
    public void LeavingTheCampaignFromThePauseMenuAfterConfirmingReturnsToTheMainMenu()
    {
        OfflineRoom(new Hashtable { { "Game mode", "Campaign" } });
        Host.LoadScene("Campaign scene");
        Build<CampaignManager>("_maps", new MapData[0]);
        MenuPopup popup = NewPopup();
        PauseMenu menu = NewPauseMenu();
        Click(menu, "_menuButton");

        Click(menu, "_leaveButton");
        // Leave hides the menu window while the popup asks; No keeps the player in the room and
        // brings the window back.
        Assert.False(Get<GameObject>(menu, "_menuWindow").activeSelf);
        Click(popup, "_noButton");
        Assert.True(PhotonNetwork.InRoom);
        Assert.True(Get<GameObject>(menu, "_menuWindow").activeSelf);
        Click(menu, "_leaveButton");
        Click(popup, "_yesButton");
        // Yes leaves the room, and two steps later the main menu scene is active.
        Host.Step(2);

        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal("Main Menu scene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheGuideArrowSettingInThePauseMenuHidesTheArrowAtOnce()
    {
        OfflineRoom(new Hashtable());
        NewPlayerUtility();
        Add<GameManager>();
        PauseMenu menu = NewPauseMenu(false);
        MeshRenderer arrow = Add<MeshRenderer>("Guide arrow");
        arrow.gameObject.AddComponent<GuideArrowSettings>();
        Host.Step(1);
        Assert.True(arrow.enabled);

        // The arrow is on at first; switching the toggle off saves the setting and disables the
        // renderer in the same frame, with no extra step.
        Host.Click(Get<Toggle>(menu, "_showGuideArrow"));

        Assert.False(PlayerPrefsUtility.GetShowGuideArrow());
        Assert.False(arrow.enabled);
    }

    [Fact]
    public void TheGuideArrowIsHiddenForASpectator()
    {
        OfflineRoom(new Hashtable());
        PhotonNetwork.LocalPlayer.SetToSpectator();
        Host.Step(1);
        NewPlayerUtility();
        MeshRenderer arrow = Add<MeshRenderer>("Guide arrow");
        arrow.gameObject.AddComponent<GuideArrowSettings>();
        Host.Step(1);

        // For a spectator the arrow's renderer is disabled after one frame.
        Assert.False(arrow.enabled);
    }

    private static AudioManager NewAudioManager() =>
        Build<AudioManager>("_musicSource", Add<AudioSource>(), "_effectSource", Add<AudioSource>());

    [Fact]
    public void TheMusicFadesOutForASecondThenTheNewClipPlaysAtTheSameVolume()
    {
        PlayerPrefs.SetFloat("music volume", 0.8f);
        AudioManager audio = NewAudioManager();
        AudioSource music = Get<AudioSource>(audio, "_musicSource");
        AudioClip clip = new AudioClip();

        // With a saved volume of 0.8, the old music fades out over a second: after 0.5 s the
        // volume is about half, 0.3 to 0.5, and the clip is not swapped yet; after another 0.6 s
        // the new clip plays at 0.8.
        AudioManager.PlayMusic(clip);
        Host.Step(Seconds(0.5f));
        Assert.InRange(music.volume, 0.3f, 0.5f);
        Assert.Null(music.clip);
        Host.Step(Seconds(0.6f));

        Assert.Same(clip, music.clip);
        Assert.Equal(0.8f, music.volume, 3);

        // A second PlayMusic during a fade still ends with the last requested clip playing at the
        // saved volume 1.1 s later.
        AudioManager.PlayMusic(new AudioClip());
        Host.Step(Seconds(0.5f));
        AudioManager.PlayMusic(clip = new AudioClip());
        Host.Step(Seconds(1.1f));
        Assert.Same(clip, music.clip);
        Assert.Equal(0.8f, music.volume, 3);
    }

    [Fact]
    public void OnlyOneAudioManagerLivesAndItKeepsAcrossScenes()
    {
        AudioManager first = NewAudioManager();
        AudioManager second = NewAudioManager();
        Host.Step(1);
        Host.LoadScene("Main Menu scene");

        // The second manager is destroyed, so Unity's overloaded == makes it compare equal to
        // null; the first survives the scene load and stays Instance.
        Assert.Same(first, AudioManager.Instance);
        Assert.True(first != null);
        Assert.True(second == null);
    }

    /// <summary>
    /// Adds a volume slider component to an inactive object, sets its mute and unmute buttons, and
    /// then activates it; the Slider is read from that same object.
    /// </summary>
    private static Slider VolumeSlider<T>(Button mute, Button unmute) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        Set(go.AddComponent<T>(), "_muteButton", mute);
        Set(go.GetComponent<T>(), "_unmuteButton", unmute);
        go.SetActive(true);
        return go.GetComponent<Slider>();
    }

    [Fact]
    public void TheVolumeSlidersAndMuteButtonsSetTheAudioAndAreRemembered()
    {
        PlayerPrefs.SetInt("effect enabled", 0);
        AudioManager audio = NewAudioManager();
        Button mute = Add<Button>(), unmute = Add<Button>(), muteFx = Add<Button>(), unmuteFx = Add<Button>();
        Slider music = VolumeSlider<MusicVolumeSlider>(mute, unmute), effects = VolumeSlider<EffectVolumeSlider>(muteFx, unmuteFx);
        Host.Step(1);
        // Effects start disabled from prefs, so their mute button is hidden; the music slider
        // starts at 0.4.
        Assert.Equal(0.4f, music.value, 3);
        Assert.False(muteFx.gameObject.activeSelf);

        Host.Slide(music, 0.7f);
        Host.Click(mute);
        Host.Click(unmuteFx);

        // Sliding sets and saves a music volume of 0.7; muting music and unmuting effects save 0
        // and 1 under their keys, and the music's unmute button is now shown.
        Assert.Equal(0.7f, audio.MusicVolume, 3);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("music volume", 0), 3);
        Assert.False(audio.IsMusicEnabled);
        Assert.Equal(0, PlayerPrefs.GetInt("music enabled", 1));
        Assert.True(audio.IsEffectEnabled);
        Assert.Equal(1, PlayerPrefs.GetInt("effect enabled", 0));
        Assert.True(unmute.gameObject.activeSelf);
    }

    private static ResolutionManager NewResolutionManager(TMP_Dropdown dropdown, GameObject dialog) => Build<ResolutionManager>(
        "_confirmDialog", dialog, "_resolutionDropdown", dropdown, "_countdownText", Text(),
        "_resolutionOptions", new[] { new Vector2Int(1280, 720), new Vector2Int(1920, 1080) });

    [Fact]
    public void ANewResolutionIsKeptWhenConfirmedAndRevertedAfterTenSecondsOtherwise()
    {
        Host.SetScreen(1280, 720, false);
        TMP_Dropdown dropdown = Add<TMP_Dropdown>();
        GameObject dialog = new GameObject("Confirm");
        ResolutionManager manager = NewResolutionManager(dropdown, dialog);
        dropdown.onValueChanged.AddListener(_ => manager.SetResolution(dropdown));
        Host.Step(1);
        // Starting the manager sets the target frame rate to 60 and lists each resolution as width
        // x height.
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(new[] { "1280x720", "1920x1080" }, dropdown.options.ConvertAll(o => o.text));

        // Picking an option applies it at once and opens the confirm dialog; once confirmed, it is
        // still in place 11 seconds later.
        Host.Choose(dropdown, 1);
        Host.Step(1);
        Assert.Equal(1920, Screen.width);
        Assert.True(dialog.activeSelf);
        manager.ConfirmOption();
        Host.Step(Seconds(11));
        Assert.Equal(1920, Screen.width);

        Host.Choose(dropdown, 0);
        // Left unconfirmed, 1280 still holds after 9 seconds, but by 11 seconds it has reverted to
        // 1920, the dropdown is back at index 1 and the dialog is closed.
        Host.Step(Seconds(9));
        Assert.Equal(1280, Screen.width);
        Host.Step(Seconds(2));
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1, dropdown.value);
        Assert.False(dialog.activeSelf);

        Host.Choose(dropdown, 0);
        // Cancelling reverts right away, without waiting for the countdown.
        manager.CancelOption();
        Host.Step(1);
        Assert.Equal(1920, Screen.width);
    }

    [Fact]
    public void TheScreenModeDropdownSwitchesBetweenFullscreenAndWindowed()
    {
        Host.SetScreen(1280, 720, true);
        TMP_Dropdown dropdown = Add<TMP_Dropdown>();
        ResolutionManager manager = NewResolutionManager(Add<TMP_Dropdown>(), new GameObject("Confirm"));
        Build<ScreenModeDropdown>("_dropdown", dropdown, "_resolutionManager", manager);
        Host.Step(1);
        // The screen starts fullscreen, so the dropdown starts at index 0.
        Assert.Equal(0, dropdown.value);

        Host.Choose(dropdown, 1);
        Assert.False(Screen.fullScreen);
        Host.Choose(dropdown, 0);
        Assert.True(Screen.fullScreen);
        // Index 1 switches to windowed, and index 0 goes back to fullscreen in FullScreenWindow
        // mode.
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
    }
}
