/*
 * Tests the news panel against the test web server: loading the news, a ten-second rotation with a
 * fill timer, pausing, hiding everything when the server cannot be reached, and the update notice
 * that UpdateChecker puts first when the app version is behind. Each test builds the panel and
 * then waits with AwaitServer for the requests to finish.
 */
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NewsTests : MenusTests
{
    private static NewsPanel NewPanel() => Build<NewsPanel>("_titleText", Text(), "_newsText", Text(), "_bannerImage", Add<Image>(),
        "_timerImage", Add<Image>(), "_showNewsButton", Add<Button>());

    private static string Title(NewsPanel panel) => Get<TMP_Text>(panel, "_titleText").text;

    [Fact]
    public void TheNewsFromTheServerAreShownAndTurnEveryTenSecondsUntilPaused()
    {
        UseWebServer();
        NewsPanel panel = NewPanel();
        AwaitServer();

        Assert.Equal("Welcome to the Energy Boat Challenge", Title(panel));
        Assert.StartsWith("Build an electric boat", Get<TMP_Text>(panel, "_newsText").text);
        Assert.NotNull(Get<Image>(panel, "_bannerImage").sprite);
        Host.Step(Seconds(5));
        // Halfway through the ten seconds, the timer image is about half full.
        Assert.InRange(Get<Image>(panel, "_timerImage").fillAmount, 0.4f, 0.6f);
        Host.Step(Seconds(5));
        Assert.Equal("Campaign", Title(panel));
        Host.Step(Seconds(10));
        // With two news items, the rotation wraps back to the first.
        Assert.Equal("Welcome to the Energy Boat Challenge", Title(panel));

        panel.Pause();
        // While paused, 12 seconds pass with no change; after resuming, the next item comes ten
        // seconds later.
        Host.Step(Seconds(12));
        Assert.Equal("Welcome to the Energy Boat Challenge", Title(panel));
        panel.Resume();
        Host.Step(Seconds(10));
        Assert.Equal("Campaign", Title(panel));
    }

    [Fact]
    public void WithoutTheServerTheNewsAndTheirButtonAreHidden()
    {
        // The URL is set so that the request fails; the panel and its button are then hidden and
        // the failure is logged.
        GameServer.Url = "http://127.0.0.1:9";
        NewsPanel panel = NewPanel();
        AwaitServer();

        Assert.False(panel.gameObject.activeSelf);
        Assert.False(Get<Button>(panel, "_showNewsButton").gameObject.activeSelf);
        Assert.Contains(Host.LogLines, l => l.Contains("Could not get the news"));
    }

    [Fact]
    public void AnOlderVersionShowsTheUpdateNewsFirst()
    {
        UseWebServer();
        // 4.0.9 is behind 4.1.0, so an update item with its own sprite is shown first and the list
        // grows from 2 items to 3.
        Host.ApplicationVersion = "4.0.9";
        NewsPanel panel = NewPanel();
        Sprite update = NewSprite();
        Build<UpdateChecker>("_newsPanel", panel, "_updateAvailableSprite", update);
        AwaitServer();

        Assert.Equal("New version available!", Title(panel));
        Assert.Contains("Version 4.1.0", Get<TMP_Text>(panel, "_newsText").text);
        Assert.Same(update, Get<Image>(panel, "_bannerImage").sprite);
        Assert.Equal(3, Get<System.Collections.Generic.List<NewsDTO>>(panel, "_availableNews").Count);
    }

    [Fact]
    public void TheLatestVersionShowsNoUpdateNews()
    {
        UseWebServer();
        // At 4.1.0 nothing is added, and the first server item stays first.
        Host.ApplicationVersion = "4.1.0";
        NewsPanel panel = NewPanel();
        Build<UpdateChecker>("_newsPanel", panel);
        AwaitServer();

        Assert.Equal("Welcome to the Energy Boat Challenge", Title(panel));
        Assert.Equal(2, Get<System.Collections.Generic.List<NewsDTO>>(panel, "_availableNews").Count);
    }
}
