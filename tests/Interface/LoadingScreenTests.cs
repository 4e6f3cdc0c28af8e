/*
 * Tests the loading screen's fade and its scene loading. The constructor builds a screen through
 * NewLoadingScreen, replaces both fade events, and counts how often each one fires. The first test
 * runs a fade in and out; the second checks when a requested scene load goes through.
 */
using Photon.Pun;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoadingScreenTests : InterfaceTest
{
    private readonly LoadingScreen _screen;
    private readonly CanvasGroup _overlay;
    private int _fadedIn, _fadedOut;

    public LoadingScreenTests()
    {
        _screen = NewLoadingScreen();
        _overlay = Get<CanvasGroup>(_screen, "_LoadingScreen");
        // Fresh events make the counters start at zero, with only this test's listeners attached.
        _screen.OnFadedInEvent = new UnityEvent();
        _screen.OnFadedOutEvent = new UnityEvent();
        _screen.OnFadedInEvent.AddListener(() => _fadedIn++);
        _screen.OnFadedOutEvent.AddListener(() => _fadedOut++);
    }

    /// <summary>
    /// Reads the fill amount of one of the images _fadeImage0 to _fadeImage4.
    /// </summary>
    private float Fill(int image) => Get<Image>(_screen, "_fadeImage" + image).fillAmount;

    [Fact]
    public void FadeInCoversAndAnimatesThenFadeOutUncovers()
    {
        _screen.FadeIn("Get ready");

        // The overlay blocks input and is opaque at once, before any step.
        Assert.True(_overlay.blocksRaycasts);
        Assert.Equal(1, _overlay.alpha);
        // Sixty steps let the fade-in finish; all five images are then full and the event has
        // fired once.
        Host.Step(60);

        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(1, Fill(i));
        }
        Assert.Equal(1, _fadedIn);
        Assert.StartsWith("Get ready\n", Get<TMPro.TMP_Text>(_screen, "_message").text);
        Assert.Contains("Loading", Get<TMPro.TMP_Text>(_screen, "_message").text);

        _screen.FadeOut();
        // Input is released at once, while the alpha and fill reach zero only after the steps.
        Assert.False(_overlay.blocksRaycasts);
        Host.Step(60);

        Assert.Equal(0, _overlay.alpha);
        Assert.Equal(0, Fill(4));
        Assert.Equal(1, _fadedOut);
    }

    [Fact]
    public void OnlyMasterLoadsForAll()
    {
        // Without offline mode the load is not carried out, even after 120 steps.
        _screen.FadeInAndLoad("Lobby Menu scene");
        Host.Step(120);
        Assert.Equal("Startup", SceneManager.GetActiveScene().name);

        PhotonNetwork.OfflineMode = true;
        _screen.FadeInAndLoadWithSceneMessage("Building scene");
        // After offline mode is set the load still takes more than 40 steps and is done by 80.
        Host.Step(40);
        Assert.Equal("Startup", SceneManager.GetActiveScene().name);
        Host.Step(40);

        Assert.Equal("Building scene", SceneManager.GetActiveScene().name);
        // The screen survives the scene change and stays the singleton instance.
        Assert.True(_screen != null);
        Assert.Same(_screen, LoadingScreen.Instance);
    }
}
