using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScoreboardTests : GameTest
{
    private readonly FlagShopItem _estonia = Make.Flag("Estonia"), _finland = Make.Flag("Finland");
    private Scoreboard _board;
    private readonly List<List<string>> _ready = new List<List<string>>();

    /// <summary>An offline slalom race: the local player (flag 0), the given bots, the result tracker and the race's scoreboard.</summary>
    private void StartRace(params string[] bots)
    {
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("race", new RoomOptions { CustomRoomProperties = new Hashtable { { "Courses", new[] { "Slalom" } }, { "CourseNr", 0 } } });
        PhotonNetwork.LocalPlayer.SetToPlayer();
        PhotonNetwork.LocalPlayer.SetFlag(0);
        Host.Step(1);
        Host.LoadScene("Slalom");
        Make.LoadingScreen();
        GameObject save = new GameObject("Save manager");
        save.SetActive(false);
        Set(save.AddComponent<SaveManager>(), "_inventory", Make.Inventory(_estonia, _finland));
        save.SetActive(true);
        PlayerUtility utility = new GameObject("Player utility").AddComponent<PlayerUtility>();
        List<Bot> botList = new List<Bot>();
        foreach (string name in bots)
        {
            BotTemplate template = ScriptableObject.CreateInstance<BotTemplate>();
            template.Name = name;
            template.FlagIndex = 1;
            botList.Add(new Bot(template, botList.Count));
        }
        utility.SetBots(botList);
        GameObject tracker = new GameObject("Result tracker");
        tracker.SetActive(false);
        PointTable points = ScriptableObject.CreateInstance<PointTable>();
        points.points = new[] { 10, 8, 6 };
        Set(tracker.AddComponent<ResultTracker>(), "_multiplayerPointTable", points);
        tracker.SetActive(true);
        new GameObject("Game manager").AddComponent<GameManager>();

        _board = Make.Scoreboard();
        _board.AddAllPlayersReadyListener(_ready.Add);
        Host.Step(1);
    }

    private List<ScoreboardItem> Rows() => new List<ScoreboardItem>(Get<List<ScoreboardItem>>(_board, "_scoreboardItems"));

    private static string Text(ScoreboardItem row, string field) => Get<TMP_Text>(row, field).text;

    [Fact]
    public void WhenEveryoneHasFinishedTheBoardRanksThemCountsDownAndEndsTheGame()
    {
        StartRace("Robo");
        IPlayer local = PlayerUtility.GetLocalPlayer(), bot = PlayerUtility.GetBots()[0];
        Assert.False(Get<CanvasGroup>(_board, "_canvasGroup").interactable);

        _board.AddPlayerResult(bot, new PlayerResult(bot, 70.5, 0, 0));
        Assert.Empty(_ready);
        _board.AddPlayerResult(local, new PlayerResult(local, 65.25, 0, 0));

        List<ScoreboardItem> rows = Rows();
        Assert.Equal(new[] { local.UserID, bot.UserID }, _ready[0]);
        Assert.Equal(("1.", "10", "01:05:25", FontStyles.Bold), (Text(rows[0], "_positionText"), Text(rows[0], "_pointText"), Text(rows[0], "_timeText"), Get<TMP_Text>(rows[0], "_nameText").fontStyle));
        Assert.Equal(("2.", "8", "Robo", FontStyles.Normal), (Text(rows[1], "_positionText"), Text(rows[1], "_pointText"), Text(rows[1], "_nameText"), Get<TMP_Text>(rows[1], "_nameText").fontStyle));
        Assert.Same(_estonia.Icon, Get<Image>(rows[0], "_flagImage").sprite);
        Assert.Same(_finland.Icon, Get<Image>(rows[1], "_flagImage").sprite);
        Assert.Equal(0, rows[1].transform.GetSiblingIndex() - 1);
        Assert.Equal((1, 0, 10), (rows[0].Result.Rank, rows[0].Result.Place, rows[0].Result.Points));
        Assert.True(ResultTracker.Instance.HasFinished("Slalom", bot.UserID));
        Assert.True(Get<CanvasGroup>(_board, "_canvasGroup").interactable);
        Assert.True(Get<GameObject>(_board, "_skipCountdownButton").activeSelf);

        Host.Step(70);
        Assert.Equal("14", Get<TMP_Text>(_board, "_countdownText").text);
        _board.SkipCountdown();
        Host.Step(100);

        Assert.Equal("Podium", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SpeedsRankFastestFirstWithTiesSharingARankAndDisqualifiedLast()
    {
        StartRace("R1", "R2", "R3", "R4");
        MockPlayer slow = new MockPlayer("a", "Slow", 0, 0), fast = new MockPlayer("b", "Fast", 1, 0), same = new MockPlayer("c", "Same", 1, 0), out_ = new MockPlayer("d", "Out", 0, 0);

        _board.AddPlayerResult(out_, new PlayerResult(out_, 0, 0, 50, true, Course.ResultType.MAX_SPEED));
        _board.AddPlayerResult(slow, new PlayerResult(slow, 0, 0, 30.5f, false, Course.ResultType.MAX_SPEED));
        _board.AddPlayerResult(fast, new PlayerResult(fast, 0, 0, 40, false, Course.ResultType.MAX_SPEED));
        _board.AddPlayerResult(same, new PlayerResult(same, 0, 0, 40, false, Course.ResultType.MAX_SPEED));

        List<ScoreboardItem> rows = Rows();
        Assert.Equal(new[] { "Fast", "Same", "Slow", "Out" }, rows.ConvertAll(r => r.PlayerName));
        Assert.Equal(new[] { "1.", "1.", "3.", "-" }, rows.ConvertAll(r => Text(r, "_positionText")));
        Assert.Equal(new[] { 10, 10, 6, 0 }, rows.ConvertAll(r => r.Result.Points));
        Assert.Equal($"{30.5:N2} km/h", Text(rows[2], "_timeText"));
        Assert.Empty(_ready);
    }

    [Fact]
    public void TheBoardTogglesAndShowsOnlyTheMastersSkipButton()
    {
        StartRace();
        CanvasGroup group = Get<CanvasGroup>(_board, "_canvasGroup");

        _board.Toggle(0.5f);
        Host.Step(40);
        Assert.Equal(1, group.alpha);
        Assert.True(group.blocksRaycasts);
        Assert.False(Get<GameObject>(_board, "_skipCountdownButton").activeSelf);

        _board.Toggle(0.5f);
        Host.Step(40);
        Assert.Equal(0, group.alpha);
        Assert.False(Get<Canvas>(_board, "_canvas").enabled);
    }
}
