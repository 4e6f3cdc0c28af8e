/*
 * Tests for the HUD stopwatch: the pre-race countdown, the race clock, timeouts and the penalty
 * display. The constructor builds a loading screen, an online Slalom room and a race scene with a
 * HUD, then keeps the HUD's stopwatch. Tests advance time with Host.Step, and the asserts are
 * consistent with 60 steps per second. They read the private text fields through reflection.
 */
using System.Collections.Generic;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class StopwatchTests : FlowTest
{
    private readonly Stopwatch _stopwatch;

    public StopwatchTests()
    {
        NewLoadingScreen();
        OnlineRoom(new[] { "Slalom" });
        RaceScene("Slalom", null, () => NewHud(null));
        _stopwatch = HUD.Instance.StopWatch;
        // One step lets the scene's objects run their start-up before any test drives the
        // stopwatch.
        Host.Step(1);
    }

    private string Countdown => Get<TMP_Text>(_stopwatch, "_countdownDisplay").text;

    /// <summary>
    /// Joins the minutes, seconds and decimals fields as "mm:ss:d…". Tests compare only a prefix
    /// because the decimals keep changing.
    /// </summary>
    private string Shown => Get<TMP_Text>(_stopwatch, "_minutesDisplay").text + ":" + Get<TMP_Text>(_stopwatch, "_secondsDisplay").text + ":" + Get<TMP_Text>(_stopwatch, "_decimalsDisplay").text;

    [Fact]
    public void StartingTheRaceCountsDownThenTimesTheRace()
    {
        GameManager.Instance.StartRace(PhotonNetwork.Time);
        // At 4.5 s after the race start the countdown shows "5", at 8.5 s it shows "1", and at 9 s
        // it shows "GO!".
        Host.Step(60 * 4 + 30);
        Assert.Equal("5", Countdown);
        Host.Step(60 * 4);
        Assert.Equal("1", Countdown);
        Host.Step(30);

        Assert.Equal("GO!", Countdown);
        // The test expects this message to be logged once GO is reached.
        Assert.Contains(Host.LogLines, l => l.Contains("Can not enable input for local player"));
        // Two seconds after GO the countdown text is cleared, its parent panel is switched off,
        // and the clock reads about 2 s.
        Host.Step(60 * 2);
        Assert.Equal("", Countdown);
        Assert.False(Get<TMP_Text>(_stopwatch, "_countdownDisplay").transform.parent.gameObject.activeSelf);
        Assert.Equal("00:02:0", Shown.Substring(0, 7));
        Assert.InRange(_stopwatch.StopCounting(), 2.0, 2.1);
    }

    [Fact]
    public void PlayersStartingLaterSeePrepareFirst()
    {
        // A second argument of 10 leaves the countdown showing "Prepare" one step after starting.
        _stopwatch.StartCounting(PhotonNetwork.Time, 10);
        Host.Step(1);
        Assert.Equal("Prepare", Countdown);
    }

    [Fact]
    public void CountdownIsShorterByTheTimeSinceTheReference()
    {
        // The reference time is 1 s in the past, so GO arrives about one second earlier. Here that
        // is at 246 steps, just over 4 s.
        _stopwatch.StartCounting(PhotonNetwork.Time - 1, 0);
        Host.Step(60 * 4 + 6);

        Assert.Equal("GO!", Countdown);
    }

    [Fact]
    public void TimeoutStopsTheTimerAtTheLimitAndTellsTheListener()
    {
        int timeouts = 0;
        double time = 0;
        // The listener stops the clock itself. Its recorded time shows that the stopwatch clamps
        // to the 3 s limit instead of reporting the elapsed time.
        _stopwatch.RegisterTimeoutListener(() => { timeouts++; time = _stopwatch.StopCounting(); });
        _stopwatch.SetTimeout(3);
        _stopwatch.StartCounting(PhotonNetwork.Time, -5);
        Host.Step(60 * 4);

        // Fired once only, even though further frames pass beyond the limit.
        Assert.Equal(1, timeouts);
        Assert.Equal(3, time);
    }

    [Fact]
    public void PenaltyIsShownAndAZeroPenaltyHidesIt()
    {
        // A non-zero penalty is written as "+Ns" and unhides the side panel. Zero hides it again.
        _stopwatch.SetPenalty(5);
        Assert.Equal("+5s", Get<TMP_Text>(_stopwatch, "_penaltyDisplay").text);
        Assert.False(Get<bool>(Get<HideableSidePanel>(_stopwatch, "_penaltyPanel"), "_isHidden"));

        _stopwatch.SetPenalty(0);
        Assert.True(Get<bool>(Get<HideableSidePanel>(_stopwatch, "_penaltyPanel"), "_isHidden"));
    }
}
