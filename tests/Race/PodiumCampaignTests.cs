/*
 * Runs the campaign flow end to end. Map creates circuit maps, and OpenCampaign saves a game and
 * installs a scene builder that rebuilds each scene by name. It then opens the main menu and plays
 * the campaign. CampaignScene, ShopScene and PodiumScene wire those scenes' components, keeping
 * the buttons and podium the tests click. One test plays a round from map choice through shop,
 * race and podium back to the campaign; the other checks that a locked map cannot be chosen.
 */
using System.Collections.Generic;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public partial class CourseRaceTests
{
    /// <summary>
    /// Harbour costs 0 and castle 3; castle's button becomes interactable once the saved medals
    /// reach 3.
    /// </summary>
    private readonly MapData _harbour = Map("harbour", "Manoeuvrability", 0), _castle = Map("castle", "Slalom", 3);
    private MapDisplay[] _mapDisplays;
    private Button[] _mapButtons;
    private Button _readyButton;
    private PodiumManager _podium;

    private static MapData Map(string name, string scene, int price)
    {
        MapData map = ScriptableObject.CreateInstance<MapData>();
        (map.UniqueName, map.Type, map.SceneNames, map.Price, map.MoneyScale, map.MaxMoneyBeforeDeduction) = (name, CourseType.Circuit, new[] { scene }, price, 2, 100);
        return map;
    }

    private static RectTransform Section()
    {
        ChampionshipScoreboard board = Build<ChampionshipScoreboard>("_canvas", Go().AddComponent<Canvas>(), "_canvasGroup", Go().AddComponent<CanvasGroup>(), "_autoHide", false, "_autoFillState", false);
        // The podium reaches the championship board by walking up from this child's parent.
        return Go(board.transform).AddComponent<RectTransform>();
    }

    private static string ActiveScene => SceneManager.GetActiveScene().name;

    // A saved game whose 2 medals on "harbour" unlock it but not "castle"; the main menu's Campaign button opens the campaign scene.
    private void OpenCampaign()
    {
        // Results are posted to the local game server, and the round test reads them back from its
        // "/results" address.
        UseWebServer();
        List<FlagShopItem> flags = new List<FlagShopItem>();
        foreach (string id in new[] { "default_flag", "misc_flag_gold" })
        {
            FlagShopItem flag = ScriptableObject.CreateInstance<FlagShopItem>();
            (flag.UniqueId, flag.Icon) = (id, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
            flags.Add(flag);
        }
        ShopInventory inventory = Set(ScriptableObject.CreateInstance<ShopInventory>(), "_flags", flags);
        // The last two arguments give the 95 coins and 2 medals that the round test later finds
        // raised to 101 and 3.
        Build<SaveManager>("_inventory", inventory).TryUnlockMap(_harbour);
        SaveManager.Instance.SaveResult("harbour", 90, 20, 95, 2);
        SaveManager.Instance.SaveNickname("A");
        // Every loaded scene gets its own SaveManager over the same inventory. Scenes not named in
        // the switch get nothing else.
        Host.SceneBuilder = scene =>
        {
            Build<SaveManager>("_inventory", inventory);
            switch (scene.name)
            {
                case "Campaign scene": CampaignScene(); break;
                case "Campaign reset scene": Build<CampaignManager>(); Build<Launcher>(); break;
                case "Building shop scene": ShopScene(); break;
                case "Manoeuvrability": RaceScene<ManeuverabilityCourse>("_numberOfRounds", 1, "_staticResults", new[] { "01:00:00" }); break;
                case "Podium": PodiumScene(); break;
            }
        };
        NewLoadingScreen();
        MainMenu menu = Build<MainMenu>("_launcher", Build<Launcher>());
        Host.Step(1);
        // Ninety steps give the menu time to load "Campaign scene" before the tests inspect it.
        menu.PlayCampaign();
        Host.Step(90);
    }

    private void CampaignScene()
    {
        _mapDisplays = new MapDisplay[2];
        _mapButtons = new Button[2];
        for (int i = 0; i < 2; i++)
        {
            _mapDisplays[i] = Build<MapDisplay>("_playerCountText", Text(), "_mapImage", Go().AddComponent<Image>(), "_weatherImage", Go().AddComponent<Image>());
            _mapButtons[i] = Go().AddComponent<Button>();
        }
        // Display i shows map i, and button i chooses it.
        Build<CampaignManager>("_maps", new[] { _harbour, _castle }, "_mapDisplays", _mapDisplays, "_mapButtons", _mapButtons);
    }

    private void ShopScene()
    {
        Build<PlayerUtility>();
        _readyButton = Go().AddComponent<Button>();
        // The ready button is kept so the round test can click it to leave the shop.
        Build<ShopManager>("_readyButton", _readyButton, "_notReadyButton", Go().AddComponent<Button>(), "_mapButton", Go().AddComponent<Button>(),
            "_menuButton", Go().AddComponent<Button>(), "_timer", Go(), "_newBoatVisual", Go());
    }

    private void PodiumScene()
    {
        Build<RewardPopup>("_rewardPanel", Go(), "_headerTest", Text(), "_image", Go().AddComponent<Image>(), "_text", Text(),
            "_continueButton", Go().AddComponent<Button>(), "_moneyIcon", Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), "_currency", "coins");
        ScoreboardItem item = Row("Podium row");
        Podium[] podiums = new Podium[3];
        for (int i = 0; i < 3; i++)
        {
            podiums[i] = Build<Podium>("_podium", Go().AddComponent<RectTransform>(), "_nameText", Text(), "_logoImage", Go().AddComponent<Image>(),
                "_cup", Go().transform, "_cupParticles", new ParticleSystem[0], "_cupParticlesSecondary", new ParticleSystem[0], "_startPosition", Go().transform);
        }
        CourseOptions options = ScriptableObject.CreateInstance<CourseOptions>();
        // Only harbour is listed as circuit data for the podium.
        options.circuitData.Add(_harbour);
        SteppingScrollRect scroll = Build<SteppingScrollRect>("_content", Go().AddComponent<HorizontalLayoutGroup>(), "_leftButton", Go().AddComponent<Button>(), "_rightButton", Go().AddComponent<Button>());
        _podium = Build<PodiumManager>("_leaveGameButtonText", Text(), "_defaultPodiums", podiums, "_scoreboardHolder", Go().AddComponent<CanvasGroup>(),
            "_podiums", Go().AddComponent<CanvasGroup>(), "_leaderboardLayout", Go().AddComponent<RectTransform>(), "_leaderboardItemPrefab", item, "_timeItemPrefab", item,
            "_speedRecordScoreboard", Section(), "_speedRecordPointsHeader", Go(), "_slalomScoreboard", Section(), "_manoeuvrabilityScoreboard", Section(),
            "_championshipScoreboard", Section().GetComponentInParent<ChampionshipScoreboard>(), "_scoreboardScroller", scroll, "_courseOptions", options,
            "_unlockManager", Build<UnlockManager>("_maps", new[] { _harbour, _castle }));
    }

    [Fact]
    public void ACampaignRoundRacesTheChosenMapSavesTheCappedMoneyAndMedalsUnlocksTheNextMapAndReturnsToTheCampaign()
    {
        OpenCampaign();
        Assert.Equal("Campaign scene", ActiveScene);
        Assert.Equal(new[] { _harbour, _castle }, System.Array.ConvertAll(_mapDisplays, d => d.GetSelected()));

        // Choosing harbour sets the room's courses to its scene names, its map to "harbour" and
        // the course number to 0.
        Assert.True(Host.Click(_mapButtons[0]));
        Assert.Equal(new[] { "Manoeuvrability" }, RoomPropertiesUtility.GetCourses());
        Assert.Equal(new[] { "harbour" }, RoomPropertiesUtility.GetMap());
        Assert.Equal(0, RoomPropertiesUtility.GetCourseNumber());
        Host.Step(90);
        Assert.Equal("Building shop scene", ActiveScene);

        Assert.True(Host.Click(_readyButton));
        Host.Step(150);
        Assert.Equal("Manoeuvrability", ActiveScene);
        Collider hull = Mine.GetComponentInChildren<Collider>();
        // With one round set, the gate sequence 0, 1, 2, 0 finishes the race.
        foreach (int gate in new[] { 0, 1, 2, 0 })
        {
            Host.SendTriggerEnter(_gates[gate].gameObject, hull);
        }
        // 60 × 17 steps let the race end and the "Podium" scene load.
        Host.Step(60 * 17);
        Assert.Equal("Podium", ActiveScene);
        // The web requests must finish before the server's results and the saved money are
        // checked.
        Assert.True(Host.WaitForWebRequests());

        SavedMapData saved = SaveManager.Instance.Maps.Find(m => m.UniqueName == "harbour");
        // 10 points × 2 = 20 coins, of which only the 5 up to the map's 100 count fully, the other 15 at 10 %.
        Assert.Equal((95 + 6, 3), (saved.EarnedMoney, saved.Medals));
        Assert.Contains("\"map\":\"harbour\",\"userId\":\"A\",\"playerName\":\"A\"", new System.Net.Http.HttpClient().GetStringAsync(GameServer.Url + "/results").Result);
        RewardPopup popup = RewardPopup.Instance;
        // Leaving opens the reward popup. Its first continue shows the unlocked map, and the
        // second starts the return to the campaign.
        _podium.Leave();
        Assert.Equal("6 coins", Get<TMP_Text>(popup, "_text").text);
        Host.Click(Get<Button>(popup, "_continueButton"));
        Host.Step(40);
        Assert.Equal("New map unlocked", Get<TMP_Text>(popup, "_headerTest").text);
        Host.Click(Get<Button>(popup, "_continueButton"));
        Host.Step(300);

        Assert.Equal("Campaign scene", ActiveScene);
        Assert.True(RoomPropertiesUtility.IsCampaignMode());
        Assert.Empty(RoomPropertiesUtility.GetCourses());
        // Castle's button is now interactable because the medal count has reached 3.
        Assert.True(_mapButtons[1].interactable);
        Assert.Equal(3, SaveManager.Instance.GetMedalCount());
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }

    [Fact]
    public void ALockedCampaignMapIsRefused()
    {
        OpenCampaign();

        Assert.True(_mapButtons[0].interactable);
        // A click on the locked castle button reports false, and the scene and courses stay
        // unchanged.
        Assert.False(Host.Click(_mapButtons[1]));
        Host.Step(90);
        Assert.Equal("Campaign scene", ActiveScene);
        Assert.Empty(RoomPropertiesUtility.GetCourses());
    }
}
