/*
 * Adds to CourseRaceTests a bot count and an optional scoreboard factory that RaceScene calls
 * instead of building its default Scoreboard. With these, a championship semi-final runs offline
 * with four lanes. The local boat passes its lane's only gate, and the test checks that the bots'
 * results are filled in: two of them disqualified, one not.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public partial class CourseRaceTests
{
    /// <summary>
    /// Race writes this count into the room's "BotCount" property; tests change it before calling
    /// Race.
    /// </summary>
    private int _bots = 2;
    /// <summary>
    /// When null, RaceScene builds its plain Scoreboard; when set, the factory's result becomes the
    /// HUD's scoreboard.
    /// </summary>
    private System.Func<MonoBehaviour> _board;

    /// <summary>
    /// Each of the n items sits on its own text object.
    /// </summary>
    private static List<ChampionshipScoreboardItem> Names(int n)
    {
        var names = new List<ChampionshipScoreboardItem>();
        for (int i = 0; i < n; i++)
        {
            names.Add(Text().gameObject.AddComponent<ChampionshipScoreboardItem>());
        }
        return names;
    }

    // An offline semi-final of the local "A" (place 0, against place 3) and three bots, each on its own one-gate lane.
    [Fact]
    public void WhenTheLocalPlayerFinishesTheSemiFinalTheBotsAreFinishedByTheirPairsResults()
    {
        _bots = 3;
        GameManager.DesiredPlayerCount = 4;
        var lanes = new ChampionshipSubcourse[4];
        Checkpoint gate = null;
        // The lanes array is handed to Race before it is filled. The factory runs inside RaceScene
        // ahead of Build<T>, so the course's "_subcourses" are complete by the time the course is
        // built.
        _board = () =>
        {
            for (int i = 0; i < 4; i++)
            {
                lanes[i] = Build<ChampionshipSubcourse>("_checkpoints", new List<Checkpoint> { Build<Checkpoint>() }, "_spawnPoint", Go().transform,
                    "_guideArrow", Build<MeshRenderer>().gameObject.AddComponent<GuideArrowSettings>());
            }
            // Lane 0's only checkpoint is the gate the local boat later triggers.
            gate = Get<List<Checkpoint>>(lanes[0], "_checkpoints")[0];
            return Build<ChampionshipScoreboard>("_canvas", Go().AddComponent<Canvas>(), "_canvasGroup", Go().AddComponent<CanvasGroup>(),
                "_skipCountdownButton", Go(), "_countdownText", Text(), "_countdownImage", Go().AddComponent<Image>(), "_countdownPanel", Go(),
                "_quaterFinalRoundPanel", Go(), "_semiFinalRoundPanel", Go(), "_finalRoundPanel", Go(),
                "_semiFinalRoundNames", Names(4), "_finalRoundNames", Names(2), "_winnerName", Names(1)[0]);
        };
        Race<ChampionshipCourse>(false, "_subcourses", lanes);
        // The point table is replaced after setup, so the results are scored 100, 50, 25 and 10 by
        // place.
        Get<PointTable>(ResultTracker.Instance, "_multiplayerPointTable").points = new[] { 100, 50, 25, 10 };

        Host.SendTriggerEnter(gate.gameObject, Mine.GetComponentInChildren<Collider>());
        Host.Step(2);

        List<PlayerResult> results = ResultTracker.Instance.GetResults(GameManager.CourseName + 4);
        // An ordinal sort puts "A" before "Bot0", "Bot1" and "Bot2", so the expected arrays can be
        // given in a fixed order.
        results.Sort((a, b) => string.CompareOrdinal(a.UserID, b.UserID));
        Assert.Equal(new[] { "A", "Bot0", "Bot1", "Bot2" }, results.ConvertAll(r => r.UserID));
        Assert.Equal(new[] { false, false, true, true }, results.ConvertAll(r => r.Disqualified));
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }
}
