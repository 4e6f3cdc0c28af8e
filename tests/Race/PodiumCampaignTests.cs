using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PodiumCampaignTests : RaceTest
{
    private static MapData Map(string name, CourseType type, int price)
    {
        MapData map = ScriptableObject.CreateInstance<MapData>();
        (map.UniqueName, map.Type, map.SceneNames, map.Price, map.MoneyScale, map.MaxMoneyBeforeDeduction) = (name, type, new[] { name + " scene" }, price, 2, 100);
        return map;
    }

    private static RectTransform Section()
    {
        ChampionshipScoreboard board = Build<ChampionshipScoreboard>("_canvas", Go().AddComponent<Canvas>(), "_canvasGroup", Go().AddComponent<CanvasGroup>(), "_autoHide", false, "_autoFillState", false);
        return Go(board.transform).AddComponent<RectTransform>();
    }

    [Fact]
    public void CampaignPodiumSavesTheCappedMoneyUnlocksMapsPostsTheResultAndShowsTheRewardsBeforeLeaving()
    {
        UseWebServer();

        MapData harbour = Map("harbour", CourseType.Circuit, 0), castle = Map("castle", CourseType.Slalom, 3);
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.NickName = "A";
        PhotonNetwork.CreateRoom("Room", new RoomOptions { CustomRoomProperties = new Hashtable { { "Game mode", "Campaign" }, { "Map", new[] { "harbour" } } } });
        Host.Step(1);
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { { "mode", "Player" }, { "flag", 0 } });
        FlagShopItem flag = ScriptableObject.CreateInstance<FlagShopItem>();
        ShopInventory inventory = Set(ScriptableObject.CreateInstance<ShopInventory>(), "_flags", new List<FlagShopItem> { flag });
        Build<SaveManager>("_inventory", inventory).TryUnlockMap(harbour);
        SaveManager.Instance.SaveResult("harbour", 90, 20, 80, 2);
        Build<PlayerUtility>();
        Build<ResultTracker>();
        PlayerResult result = new PlayerResult(PlayerUtility.GetLocalPlayer(), 61.5, 0, 30);
        result.Points = 25;
        ResultTracker.Instance.RegisterResult("harbour scene", result);
        Build<LoadingScreen>("_LoadingScreen", Go().AddComponent<CanvasGroup>(), "_welcomeScreen", Go().AddComponent<CanvasGroup>(), "_message", Text(),
            "_sceneHelper", ScriptableObject.CreateInstance<SceneHelper>(), "_fadeImage0", Go().AddComponent<Image>(), "_fadeImage1", Go().AddComponent<Image>(),
            "_fadeImage2", Go().AddComponent<Image>(), "_fadeImage3", Go().AddComponent<Image>(), "_fadeImage4", Go().AddComponent<Image>());
        RewardPopup popup = Build<RewardPopup>("_rewardPanel", Go(), "_headerTest", Text(), "_image", Go().AddComponent<Image>(), "_text", Text(),
            "_continueButton", Go().AddComponent<Button>(), "_moneyIcon", Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), "_currency", "coins");

        GameObject row = Host.CreatePrefab("Row");
        ScoreboardItem item = row.AddComponent<ScoreboardItem>();
        foreach (string field in new[] { "_positionText", "_nameText", "_timeText", "_pointText" })
        {
            Set(item, field, Text(row.transform));
        }
        Podium podium = Build<Podium>("_podium", Go().AddComponent<RectTransform>(), "_nameText", Text(), "_logoImage", Go().AddComponent<Image>(),
            "_cup", Go().transform, "_cupParticles", new ParticleSystem[0], "_cupParticlesSecondary", new ParticleSystem[0], "_startPosition", Go().transform);
        CourseOptions options = ScriptableObject.CreateInstance<CourseOptions>();
        options.circuitData.Add(harbour);
        SteppingScrollRect scroll = Build<SteppingScrollRect>("_content", Go().AddComponent<HorizontalLayoutGroup>(), "_leftButton", Go().AddComponent<Button>(), "_rightButton", Go().AddComponent<Button>());
        TMP_Text leave = Text();
        PodiumManager manager = Build<PodiumManager>("_leaveGameButtonText", leave, "_defaultPodiums", new[] { podium }, "_scoreboardHolder", Go().AddComponent<CanvasGroup>(),
            "_podiums", Go().AddComponent<CanvasGroup>(), "_leaderboardLayout", Go().AddComponent<RectTransform>(), "_leaderboardItemPrefab", item, "_timeItemPrefab", item,
            "_speedRecordScoreboard", Section(), "_speedRecordPointsHeader", Go(), "_slalomScoreboard", Section(), "_manoeuvrabilityScoreboard", Section(),
            "_championshipScoreboard", Section().GetComponentInParent<ChampionshipScoreboard>(), "_scoreboardScroller", scroll, "_courseOptions", options,
            "_unlockManager", Build<UnlockManager>("_maps", new[] { harbour, castle }));
        Host.Step(2);
        Assert.True(Host.WaitForWebRequests());

        Assert.Equal("Back to map", leave.text);
        SavedMapData saved = SaveManager.Instance.Maps.Find(m => m.UniqueName == "harbour");
        // 25 points × 2 = 50 coins, of which only the 20 up to the map's 100 count fully, the other 30 at 10 %.
        Assert.Equal((80 + 23, 3, 61.5), (saved.EarnedMoney, saved.Medals, saved.BestTime));
        Assert.True(SaveManager.Instance.IsMapUnlocked("castle"));
        string posted = new System.Net.Http.HttpClient().GetStringAsync(GameServer.Url + "/results").Result;
        Assert.Contains("\"map\":\"harbour\",\"userId\":\"A\",\"playerName\":\"A\",\"time\":61.5", posted);
        Assert.False(PhotonNetwork.InRoom);

        manager.Leave();
        Assert.Equal("23 coins", Get<TMP_Text>(popup, "_text").text);
        Host.Click(Get<Button>(popup, "_continueButton"));
        Host.Step(40);
        Assert.Equal("New map unlocked", Get<TMP_Text>(popup, "_headerTest").text);
        Host.Click(Get<Button>(popup, "_continueButton"));
        Host.Step(200);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal("Campaign reset scene", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }
}
