/*
 * Checks, for each of two menu items, that a custom scenario hides the launcher and makes a hidden
 * offline room for one player. The room holds the scenario's bot count, its single course, a build
 * time of 300 and the local player's mode and flag. The scenario then opens the building scene.
 * Host.SceneBuilder runs for each loaded scene and fills it with a bot manager holding four copies
 * of one template, of which the room keeps three.
 */
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CustomScenarioTests : GameTest
{
    [Theory]
    [InlineData("Load Slalom Course", "Slalom")]
    [InlineData("Load Championship Course", "Championship setup scene")]
    public void AScenarioMakesAHiddenOfflineRoomWithItsBotsAndOpensTheBuildScene(string menuItem, string course)
    {
        GameObject launcher = new GameObject("Launcher");
        // The launcher and the setup stay inactive until _launcher, _botCount and _skipBuild are
        // set, so their start-up code sees these values.
        launcher.SetActive(false);
        GameObject go = new GameObject("Custom scenario");
        go.SetActive(false);
        CustomScenarioSetup setup = go.AddComponent<CustomScenarioSetup>();
        Set(setup, "_launcher", launcher.AddComponent<Launcher>());
        Set(setup, "_botCount", 3);
        Set(setup, "_skipBuild", false);
        launcher.SetActive(true);
        NewLoadingScreen();
        ShopItemBotTemplate bot = BotTests.Template("bot_bolt", "Bolt", "motor_x");
        Host.SceneBuilder = scene => BotTests.NewBotManager(bot, bot, bot, bot);

        Menu(setup, menuItem);
        // 300 frames give the menu action time to create the room and load the building scene
        // before the checks.
        Host.Step(300);

        Assert.False(launcher.activeSelf);
        Assert.True(PhotonNetwork.OfflineMode);
        Assert.True(PhotonNetwork.InRoom);
        Assert.False(PhotonNetwork.CurrentRoom.IsVisible);
        Assert.Equal(new[] { course }, (string[])PhotonNetwork.CurrentRoom.CustomProperties["Courses"]);
        Assert.Equal(3, PhotonNetwork.CurrentRoom.CustomProperties["BotCount"]);
        Assert.Equal(1, PhotonNetwork.CurrentRoom.CustomProperties["MaxPlayers"]);
        Assert.Equal(300, PhotonNetwork.CurrentRoom.CustomProperties["BuildTime"]);
        Assert.Equal("Player", PhotonNetwork.LocalPlayer.CustomProperties["mode"]);
        Assert.Equal(0, PhotonNetwork.LocalPlayer.CustomProperties["flag"]);
        Assert.Equal("Building scene", SceneManager.GetActiveScene().name);
        Assert.Equal(3, PlayerUtility.GetBots().Count);
        Assert.True(setup != null && go.activeSelf);
    }
}
