/*
 * Builds the end-of-race podium scene by hand and checks how finishers are ranked, placed on
 * podiums and listed on the scoreboards. OpenPodium registers the results, wires a PodiumManager
 * to three podiums, prefabs and boards, then runs one step; each test then reads private fields to
 * check the result. Podiums are laid out so that position 1 stands highest, which lets a test find
 * the height a podium was given. Frame counts stand in for time, and the two-second rise is
 * checked between frame 110 and frame 200.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PodiumTests : SceneTest
{
    /// <summary>
    /// Places the root at x = position * 10 and y = 30 - position * 10, so positions 1, 2 and 3 sit
    /// at (10, 20), (20, 10) and (30, 0). A copy's y then shows which place's height it took, and
    /// its x shows which slot it fills. The block's resting height (0, 100, 0) and the start point
    /// (0, -300, 0) are the two ends of the rise checked below.
    /// </summary>
    private static Podium NewPodium(int position, Transform parent)
    {
        GameObject root = Root("Podium " + position);
        if (parent != null)
        {
            root.transform.SetParent(parent);
        }
        root.transform.position = new Vector3(position * 10, 30 - position * 10, 0);
        Podium podium = root.AddComponent<Podium>();
        GameObject block = Child(root, "block");
        block.AddComponent<RectTransform>();
        block.transform.localPosition = new Vector3(0, 100, 0);
        Set(podium, "_podium", block.GetComponent<RectTransform>());
        Set(podium, "_nameText", Child<TextMeshProUGUI>(root));
        Set(podium, "_logoImage", Child<Image>(root));
        Set(podium, "_cup", Child(root, "cup").transform);
        Set(podium, "_cupParticles", new[] { Child<ParticleSystem>(root) });
        Set(podium, "_cupParticlesSecondary", new ParticleSystem[0]);
        GameObject start = Child(root, "start");
        start.transform.localPosition = new Vector3(0, -300, 0);
        Set(podium, "_startPosition", start.transform);
        Set(podium, "_position", position);
        return podium;
    }

    /// <summary>
    /// A scoreboard row with its four text fields and its logo and flag images, used for both the
    /// leaderboard and the per-course rows.
    /// </summary>
    private static ScoreboardItem ItemPrefab()
    {
        GameObject prefab = Host.CreatePrefab("Item");
        ScoreboardItem item = prefab.AddComponent<ScoreboardItem>();
        foreach (string text in new[] { "_positionText", "_nameText", "_timeText", "_pointText" })
        {
            Set(item, text, Child<TextMeshProUGUI>(prefab));
        }
        Set(item, "_logoImage", Child<Image>(prefab));
        Set(item, "_flagImage", Child<Image>(prefab));
        return item;
    }

    /// <summary>
    /// Auto-hide and auto-fill are turned off so that the board's visibility and contents come only
    /// from the manager under test.
    /// </summary>
    private static ChampionshipScoreboard Board(GameObject parent)
    {
        GameObject board = Child(parent, "board");
        ChampionshipScoreboard display = board.AddComponent<ChampionshipScoreboard>();
        Set(display, "_canvas", board.AddComponent<Canvas>());
        Set(display, "_canvasGroup", board.AddComponent<CanvasGroup>());
        Set(display, "_autoHide", false);
        Set(display, "_autoFillState", false);
        return display;
    }

    /// <summary>
    /// The section is a child of its own board, so a test can check whether that course's board was
    /// shown through the section's parent.
    /// </summary>
    private static RectTransform Section(GameObject parent) => Child<RectTransform>(Board(parent).gameObject);

    /// <summary>
    /// Every result has a time of 60 and a speed set by the caller, and its points are set after it
    /// is built, so a test can rank players by points and by speed in different orders.
    /// </summary>
    private static PlayerResult Result(string name, int points, float speed)
    {
        PlayerResult result = new PlayerResult(new MockPlayer(name + " id", name, 1, 0), 60, 0, speed, false, Course.ResultType.MAX_SPEED);
        result.Points = points;
        return result;
    }

    private PodiumManager _manager;
    private Podium[] _podiums;

    /// <summary>The "Podium" scene after a speed record race with the given points, in an offline room.</summary>
    private void OpenPodium(params int[] points)
    {
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom(null, new RoomOptions { CustomRoomProperties = new Hashtable { ["Map"] = new[] { "speed00" } } });
        GameObject keep = Root("Kept");
        Set(keep.AddComponent<SaveManager>(), "_inventory", Flags(2));
        keep.AddComponent<PlayerUtility>();
        ResultTracker tracker = keep.AddComponent<ResultTracker>();
        // Activated only after the inventory is set, so the save manager starts with its flags in
        // place.
        keep.SetActive(true);
        for (int i = 0; i < points.Length; i++)
        {
            tracker.RegisterResult("Speed record", Result("P" + i, points[i], 50 - i));
        }
        NewLoadingScreen();

        GameObject root = Root("Podium manager");
        _manager = root.AddComponent<PodiumManager>();
        _podiums = new[] { NewPodium(1, root.transform), NewPodium(2, root.transform), NewPodium(3, root.transform) };
        Set(_manager, "_defaultPodiums", _podiums);
        Set(_manager, "_leaveGameButtonText", Child<TextMeshProUGUI>(root));
        Set(_manager, "_scoreboardHolder", Child<CanvasGroup>(root));
        Set(_manager, "_podiums", Child<CanvasGroup>(root));
        Set(_manager, "_leaderboardLayout", Child<RectTransform>(root));
        Set(_manager, "_leaderboardItemPrefab", ItemPrefab());
        Set(_manager, "_timeItemPrefab", ItemPrefab());
        Set(_manager, "_speedRecordScoreboard", Section(root));
        Set(_manager, "_speedRecordPointsHeader", Child(root, "points header"));
        Set(_manager, "_slalomScoreboard", Section(root));
        Set(_manager, "_manoeuvrabilityScoreboard", Section(root));
        Set(_manager, "_championshipScoreboard", Board(root));
        GameObject scroller = Child(root, "scroller");
        scroller.AddComponent<RectTransform>();
        SteppingScrollRect scroll = scroller.AddComponent<SteppingScrollRect>();
        Set(scroll, "_content", Child<HorizontalLayoutGroup>(scroller));
        Set(scroll, "_leftButton", Child<Button>(scroller));
        Set(scroll, "_rightButton", Child<Button>(scroller));
        Set(_manager, "_scoreboardScroller", scroll);
        MapData speed = ScriptableObject.CreateInstance<MapData>();
        speed.UniqueName = "speed00";
        speed.Type = CourseType.Speed;
        speed.SceneNames = new[] { "Speed record" };
        CourseOptions options = ScriptableObject.CreateInstance<CourseOptions>();
        options.speedRecordData.Add(speed);
        Set(_manager, "_courseOptions", options);
        // Activated last, after every reference is wired, and then stepped once so the manager's
        // startup runs.
        root.SetActive(true);
        Host.Step(1);
    }

    [Fact]
    public void TheEndScreenPutsTheBestThreeOnPodiumsAndFillsTheBoards()
    {
        // P0 = 10, P1 = 30, P2 = 20 and P3 = 30, so P1 and P3 tie for first, P2 is third and P0 is
        // last (fourth).
        OpenPodium(10, 30, 20, 30);

        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal("P1", _manager.GetPlayerNameAtPosition(1));
        Assert.Equal("P0", _manager.GetPlayerNameAtPosition(4));
        Assert.Null(_manager.GetPlayerNameAtPosition(5));
        Assert.True(_podiums[0].gameObject.activeSelf);
        Assert.False(_podiums[1].gameObject.activeSelf);
        Assert.True(_podiums[2].gameObject.activeSelf);
        // The tied second finisher gets a podium copy that stands at first place's height but in
        // second place's slot, while the second-place podium itself stays hidden.
        Podium tied = Get<List<Podium>>(_manager, "_podiumInstances")[1];
        Assert.Equal(_podiums[0].transform.position.y, tied.transform.position.y);
        Assert.Equal(_podiums[1].transform.position.x, tied.transform.position.x);

        // By this point the podiums have finished rising and show their names, and the third
        // podium's block has reached its resting height.
        Host.Step(60 * 7);
        Assert.Equal("P1", Get<TMP_Text>(_podiums[0], "_nameText").text);
        Assert.Equal("P3", Get<TMP_Text>(tied, "_nameText").text);
        Assert.Equal("P2", Get<TMP_Text>(_podiums[2], "_nameText").text);
        Assert.Equal(new Vector3(0, 100, 0), Get<RectTransform>(_podiums[2], "_podium").localPosition);
        Assert.Equal(4, Get<RectTransform>(_manager, "_leaderboardLayout").childCount);
        // The speed record board ranks by speed rather than points, so P0, with the fewest points
        // but a speed of 50, comes first.
        ScoreboardItem first = Get<RectTransform>(_manager, "_speedRecordScoreboard").GetChild(0).GetComponent<ScoreboardItem>();
        Assert.Equal("P0", first.PlayerName);
        Assert.Equal(1, first.Rank);
        Assert.False(Get<RectTransform>(_manager, "_slalomScoreboard").parent.gameObject.activeSelf);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));

        _manager.Leave();
        Host.Step(60);
        Assert.Equal("Main Menu scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AThreeWayTieForFirstPutsAllThreeAtTheFirstPlaceHeight()
    {
        // With all three players tied, every podium copy takes first place's height, and the third
        // still keeps the third slot's x.
        OpenPodium(30, 30, 30);

        List<Podium> used = Get<List<Podium>>(_manager, "_podiumInstances");
        Assert.Equal(_podiums[0].transform.position.y, used[1].transform.position.y);
        Assert.Equal(_podiums[0].transform.position.y, used[2].transform.position.y);
        Assert.Equal(_podiums[2].transform.position.x, used[2].transform.position.x);
    }

    [Fact]
    public void ASecondPlacePodiumRisesAfterTwoSecondsAndShowsNameAndFlag()
    {
        GameObject save = Root("Save manager");
        ShopInventory inventory = Flags(2);
        Set(save.AddComponent<SaveManager>(), "_inventory", inventory);
        save.SetActive(true);

        // No parent and no manager: the podium is driven directly through its public methods.
        Podium podium = NewPodium(2, null);
        podium.gameObject.SetActive(true);
        Host.Step(1);
        GameObject block = Get<RectTransform>(podium, "_podium").gameObject;
        TMP_Text name = Get<TMP_Text>(podium, "_nameText");
        Image flag = Get<Image>(podium, "_logoImage");
        ParticleSystem main = Get<ParticleSystem[]>(podium, "_cupParticles")[0];

        podium.InitWithPlayerNameAndFlag("Anna", "flag1");
        podium.ShowPodium();
        Assert.Equal("Anna", name.text);
        // The name "flag1" resolves to the inventory's second flag item, the one at index 1.
        Assert.Same(inventory.GetFlagItems()[1].Icon, flag.sprite);
        Assert.Equal(new Vector3(0, -300, 0), block.transform.localPosition);
        Assert.Equal(Vector3.zero, flag.transform.localScale);

        // After 110 frames the block still waits at its start point; by frame 200 it has risen to
        // its resting height and the cup particles are playing. The logo then grows from zero to
        // full scale within 30 more frames.
        Host.Step(110);
        Assert.Equal(new Vector3(0, -300, 0), block.transform.localPosition);
        Host.Step(90);
        Assert.Equal(new Vector3(0, 100, 0), block.transform.localPosition);
        Assert.True(main.isPlaying);
        Host.Step(30);
        Assert.Equal(Vector3.one, flag.transform.localScale);
    }
}
