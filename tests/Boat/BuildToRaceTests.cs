/*
 * Takes one offline player from the build scene to the race, using a timer wired into the building
 * manager. Toggling the local player's ready flag and stepping the host checks the timer text, the
 * loaded course and the log. CourseNr 1 selects Slalom, the second entry of the course list.
 */
using Photon.Pun.UtilityScripts;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class BuildToRaceTests : BuildSceneTest
{
    // Synchronized players start the build (the scene wires SynchronizedEvent to StartBuild); ready loads the course.
    [Fact]
    public void SynchronizedBuildStartsTheTimerAndReadyLoadsTheCourse()
    {
        OfflineRoom(new Hashtable { { "Courses", new[] { "Manoeuvrability", "Slalom" } }, { "CourseNr", 1 }, { "BuildTime", 90 } });
        NewLoadingScreen();
        Make<PlayerNumbering>("Numbering");
        var timer = Make<BuildTimer>("Timer");
        Set(timer, "_textField", Make<TextMeshProUGUI>("Time"));
        var manager = OpenBuildScene(Pool(), m => Set(m, "_timers", new[] { timer }));
        Sync.SynchronizedEvent.AddListener(_ => manager.StartBuild());

        manager.SetLocalPlayerReady(true);
        Host.Step(30);
        // After the first ready and 30 steps, the timer text is expected to be still empty.
        Assert.Equal("", Get<TMP_Text>(timer, "_textField").text);
        manager.SetLocalPlayerReady(false);
        Host.Step(90);
        // With a BuildTime of 90, the text reads 01:29, one second below the configured value.
        Assert.Equal("01:29", Get<TMP_Text>(timer, "_textField").text);
        Assert.False(BuildPlayerManager.LocalPlayerInstance.Ready);

        manager.SetLocalPlayerReady(true);
        Host.Step(120);
        Assert.Equal("Slalom", SceneManager.GetActiveScene().name);
        Assert.Equal(0, PlayerUtility.GetLocalPlayer().GetPlace());
        Assert.Contains("Everyone is ready!", Host.LogLines);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }
}
