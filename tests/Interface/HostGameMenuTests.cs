using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HostGameMenuTests : GameTest
{
    private HostGameMenuController _menu;
    private TMP_InputField _roomCode, _buildTime;
    private TMP_Dropdown _flags, _raceType;
    private Image _flagImage;
    private Slider _players, _spectators;
    private Toggle _spectator;
    private Button _start, _slalomNext;
    private TMP_Text _error;
    private CourseScrollSelector _speed, _slalom, _circuit, _championship;

    public HostGameMenuTests()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        Make.Launcher();
        Make.LoadingScreen();
        MenuContext context = new GameObject("Main menu").AddComponent<MenuContext>();
        GameObject go = new GameObject("Host menu");
        go.SetActive(false);
        go.transform.SetParent(context.transform);
        _menu = go.AddComponent<HostGameMenuController>();
        Set(_menu, "_roomCodeInputField", _roomCode = Make.Ui<TMP_InputField>("Room code", go));
        Set(_menu, "_nicknameInputField", Make.Ui<TMP_InputField>("Nickname", go));
        Set(_menu, "_flagDropdown", _flags = Make.Ui<TMP_Dropdown>("Flags", go));
        Set(_menu, "_flagImage", _flagImage = Make.Ui<Image>("Flag", go));
        Set(_menu, "_maxPlayersSlider", _players = Make.Ui<Slider>("Players", go));
        Set(_menu, "_maxSpectatorsSlider", _spectators = Make.Ui<Slider>("Spectators", go));
        Set(_menu, "_buildTimeInputField", _buildTime = Make.Ui<TMP_InputField>("Build time", go));
        Set(_menu, "_spectatorToggle", _spectator = Make.Ui<Toggle>("Spectate", go));
        Set(_menu, "_raceTypeDropdown", _raceType = Make.Ui<TMP_Dropdown>("Race type", go));
        Set(_menu, "_speedRecordSelector", _speed = Make.Selector("Speed", go, out _, out _));
        Set(_menu, "_slalomSelector", _slalom = Make.Selector("Slalom", go, out _, out _slalomNext));
        Set(_menu, "_manoeuvrabilitySelector", _circuit = Make.Selector("Circuit", go, out _, out _));
        Set(_menu, "_championshipSelector", _championship = Make.Selector("Championship", go, out _, out _));
        Set(_menu, "_errorText", _error = Make.Ui<TextMeshProUGUI>("Error", go));
        Set(_menu, "_startButton", _start = Make.Ui<Button>("Start", go));
        Set(_menu, "_inventory", Make.Inventory(Make.Flag("Estonia"), Make.Flag("Finland")));
        CourseOptions courses = ScriptableObject.CreateInstance<CourseOptions>();
        courses.speedRecordData.Add(Make.Map("Speed bay", 10, MapWeatherInfo.Sunny, "Speed record"));
        courses.slalomData.Add(Make.Map("Slalom bay", 10, MapWeatherInfo.Sunny, "Slalom"));
        courses.slalomData.Add(Make.Map("Slalom river", 6, MapWeatherInfo.CloudLow, "Slalom"));
        courses.circuitData.Add(Make.Map("Circuit bay", 4, MapWeatherInfo.Sunny, "Manoeuvrability"));
        courses.championshipData.Add(Make.Map("Championship bay", 8, MapWeatherInfo.Sunny, "Championship setup scene", "Championship"));
        Set(_menu, "_courseOptions", courses);
        _raceType.AddOptions(new List<string> { "Speed record", "Slalom", "Manoeuvrability", "Championship", "Energy boat challenge" });
        _players.maxValue = 10;
        _spectators.maxValue = 10;
        go.SetActive(true);
        Host.Step(1);
    }

    private Hashtable HostAndReadRoom()
    {
        Assert.True(Host.Click(_start));
        Host.Step(5);
        Assert.True(PhotonNetwork.InRoom);
        return PhotonNetwork.CurrentRoom.CustomProperties;
    }

    [Fact]
    public void HostingASlalomCreatesTheRoomWithTheChosenSettingsAndOpensTheLobby()
    {
        Host.Choose(_raceType, 1);
        Host.Click(_slalomNext);
        Host.EndEdit(_roomCode, "HOSTED");
        Host.EndEdit(_buildTime, "600");
        Host.Slide(_players, 8);
        Host.Slide(_spectators, 2);
        Host.Choose(_flags, 1);

        Hashtable room = HostAndReadRoom();

        Assert.Equal("HOSTED", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(new[] { "Slalom" }, (string[])room["Courses"]);
        Assert.Equal(new[] { "Slalom river" }, (string[])room[RoomPropertiesUtility.MAP_KEY]);
        Assert.Equal(1, room["RaceType"]);
        Assert.Equal(6, room["MaxPlayers"]);
        Assert.Equal(2, room["MaxSpectators"]);
        Assert.Equal((int)PropertyPoolHolder.PoolType.Random, room["Pool"]);
        Assert.Equal(600, room["BuildTime"]);
        Assert.Equal(1, PhotonNetwork.LocalPlayer.GetFlag());
        Assert.True(PhotonNetwork.LocalPlayer.IsPlayer());

        Host.Step(120);
        Assert.Equal("Lobby Menu scene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheRaceTypeShowsItsCoursePickersAndTheWholeChallengeTakesAllFour()
    {
        Assert.True(_speed.gameObject.activeInHierarchy);
        Assert.False(_slalom.gameObject.activeInHierarchy);

        Host.Choose(_raceType, 2);
        Assert.False(_speed.gameObject.activeInHierarchy);
        Assert.True(_circuit.gameObject.activeInHierarchy);

        Host.Choose(_raceType, 4);
        Assert.True(_speed.gameObject.activeInHierarchy && _slalom.gameObject.activeInHierarchy && _circuit.gameObject.activeInHierarchy && _championship.gameObject.activeInHierarchy);
        Host.EndEdit(_buildTime, "300");
        Host.Slide(_players, 9);

        Hashtable room = HostAndReadRoom();

        Assert.Equal(new[] { "Speed record", "Slalom", "Manoeuvrability", "Championship setup scene", "Championship" }, (string[])room["Courses"]);
        Assert.Equal(new[] { "Speed bay", "Slalom bay", "Circuit bay", "Championship bay" }, (string[])room[RoomPropertiesUtility.MAP_KEY]);
        Assert.Equal(4, room["RaceType"]);
        Assert.Equal(9, room["MaxPlayers"]);
    }

    [Fact]
    public void HostingAsASpectatorHidesTheFlagAndJoinsAsSpectator()
    {
        Host.EndEdit(_buildTime, "300");
        Host.Click(_spectator);

        Assert.False(_flags.interactable);
        Assert.False(_flagImage.gameObject.activeSelf);
        HostAndReadRoom();
        Assert.True(PhotonNetwork.LocalPlayer.IsSpectator());
    }

    [Fact]
    public void TheBuildTimeMustBeASecondCountUnderAnHour()
    {
        Host.EndEdit(_buildTime, "ten");
        Assert.False(_start.interactable);
        Assert.Equal("Build time must be a number", _error.text.Trim());

        Host.EndEdit(_buildTime, "3600");
        Assert.False(_start.interactable);
        Assert.Equal("Build time must be between 0 and 3599", _error.text.Trim());

        Host.EndEdit(_buildTime, "3599");
        Assert.True(_start.interactable);
        Assert.False(_error.gameObject.activeSelf);
    }
}
