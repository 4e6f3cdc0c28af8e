/*
 * Tests the race scoreboard. StartRace opens an offline Slalom race with the given bots and builds
 * the loading screen, save manager, result tracker (points 10, 8, 6), game manager and scoreboard.
 * The tests then feed results into the board. Rows are read in the board's order, and _ready
 * records each list of user ids passed when everyone has finished.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScoreboardTests : InterfaceTest
{
    /// <summary>
    /// Race gives the local player flag 0 (Estonia) and every bot flag 1 (Finland), in this
    /// inventory's order.
    /// </summary>
    private readonly FlagShopItem _estonia = Flag("Estonia"), _finland = Flag("Finland");
    private Scoreboard _board;
    private readonly List<List<string>> _ready = new List<List<string>>();

    private void StartRace(params string[] bots)
    {
        // Course list and index 0 make Slalom the current course.
        Race(new Hashtable { { "Courses", new[] { "Slalom" } }, { "CourseNr", 0 } }, bots);
        Host.LoadScene("Slalom");
        NewLoadingScreen();
        On(Set(Wired<SaveManager>("Save manager"), "_inventory", Inventory(_estonia, _finland)));
        PointTable points = ScriptableObject.CreateInstance<PointTable>();
        points.points = new[] { 10, 8, 6 };
        On(Set(Wired<ResultTracker>("Result tracker"), "_multiplayerPointTable", points));
        new GameObject("Game manager").AddComponent<GameManager>();

        _board = NewScoreboard();
        _board.AddAllPlayersReadyListener(_ready.Add);
        Host.Step(1);
    }

    /// <summary>
    /// Returns a copy, so later changes to the board's list do not alter a list taken earlier.
    /// </summary>
    private List<ScoreboardItem> Rows() => new List<ScoreboardItem>(Get<List<ScoreboardItem>>(_board, "_scoreboardItems"));

    private static string Text(ScoreboardItem row, string field) => Get<TMP_Text>(row, field).text;

    [Fact]
    public void AllFinishedRanksCountsDownEnds()
    {
        StartRace("Robo");
        IPlayer local = PlayerUtility.GetLocalPlayer(), bot = PlayerUtility.GetBots()[0];
        Assert.False(Get<CanvasGroup>(_board, "_canvasGroup").interactable);

        // The bot finishes first; the ready event waits until the local player is also in.
        _board.AddPlayerResult(bot, new PlayerResult(bot, 70.5, 0, 0));
        Assert.Empty(_ready);
        _board.AddPlayerResult(local, new PlayerResult(local, 65.25, 0, 0));

        List<ScoreboardItem> rows = Rows();
        Assert.Equal(new[] { local.UserID, bot.UserID }, _ready[0]);
        // The local 65.25 s beats the bot's 70.5 s. It is shown as 01:05:25 (1 min 5.25 s) with 10
        // points, and the local name is bold.
        Assert.Equal(("1.", "10", "01:05:25", FontStyles.Bold), (Text(rows[0], "_positionText"), Text(rows[0], "_pointText"), Text(rows[0], "_timeText"), Get<TMP_Text>(rows[0], "_nameText").fontStyle));
        Assert.Equal(("2.", "8", "Robo", FontStyles.Normal), (Text(rows[1], "_positionText"), Text(rows[1], "_pointText"), Text(rows[1], "_nameText"), Get<TMP_Text>(rows[1], "_nameText").fontStyle));
        Assert.Same(_estonia.Icon, Get<Image>(rows[0], "_flagImage").sprite);
        Assert.Same(_finland.Icon, Get<Image>(rows[1], "_flagImage").sprite);
        Assert.Equal(1, rows[1].transform.GetSiblingIndex());
        // Rank is 1-based and Place 0-based, so the winner has Rank 1 and Place 0.
        Assert.Equal((1, 0, 10), (rows[0].Result.Rank, rows[0].Result.Place, rows[0].Result.Points));
        Assert.True(ResultTracker.Instance.HasFinished("Slalom", bot.UserID));
        Assert.True(Get<CanvasGroup>(_board, "_canvasGroup").interactable);
        // Once all results are in, the board becomes interactable and offers to skip the
        // countdown.
        Assert.True(Get<GameObject>(_board, "_skipCountdownButton").activeSelf);

        Host.Step(70);
        // After 70 steps the countdown reads 14. Skipping it leads to the Podium scene within 100
        // steps.
        Assert.Equal("14", Get<TMP_Text>(_board, "_countdownText").text);
        _board.SkipCountdown();
        Host.Step(100);

        Assert.Equal("Podium", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SpeedTiesShareRankDisqualifiedLast()
    {
        StartRace("R1", "R2", "R3", "R4");
        // "Out" has the highest speed but is disqualified. The MAX_SPEED type ranks the others by
        // speed, highest first.
        foreach ((string name, float speed) in new[] { ("Out", 50f), ("Slow", 30.5f), ("Fast", 40f), ("Same", 40f) })
        {
            MockPlayer player = new MockPlayer(name, name, 0, 0);
            _board.AddPlayerResult(player, new PlayerResult(player, 0, 0, speed, name == "Out", Course.ResultType.MAX_SPEED));
        }

        List<ScoreboardItem> rows = Rows();
        Assert.Equal(new[] { "Fast", "Same", "Slow", "Out" }, rows.ConvertAll(r => r.PlayerName));
        // The two 40 km/h entries share rank 1, the next one is ranked 3, and the disqualified one
        // shows "-". Points follow rank: 10, 10, then 6 from the third slot of the table, then 0.
        Assert.Equal(new[] { "1.", "1.", "3.", "-" }, rows.ConvertAll(r => Text(r, "_positionText")));
        Assert.Equal(new[] { 10, 10, 6, 0 }, rows.ConvertAll(r => r.Result.Points));
        // Speeds are formatted with two decimals in the current culture, followed by "km/h".
        Assert.Equal($"{30.5:N2} km/h", Text(rows[2], "_timeText"));
        // No all-ready event fires for these four results.
        Assert.Empty(_ready);
    }
}
