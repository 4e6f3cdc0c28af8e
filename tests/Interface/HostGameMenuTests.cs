/*
 * Tests for the host-game menu: choosing a race type and maps, setting room limits, and creating
 * the Photon room. The constructor builds a launcher, a loading screen and the wired menu under a
 * menu context. It then pulls the menu's controls from private fields and supplies its course
 * selectors, flag inventory, course options and race-type list before activating it. Tests change
 * the controls through Host and then click start. After that they check the room's custom
 * properties, the local player's flag and role, the scene loaded next, or the validation message.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HostGameMenuTests : InterfaceTest
{
    private HostGameMenuController _menu;
    private TMP_InputField _roomCode, _buildTime;
    private TMP_Dropdown _flags, _raceType;
    private Image _flagImage;
    private Slider _players, _spectators;
    private Toggle _spectator;
    private Button _start;
    private TMP_Text _error;
    private CourseScrollSelector _speed, _slalom, _circuit, _championship;

    public HostGameMenuTests()
    {
        // The host needs a saved player name before it can create a room.
        PlayerPrefs.SetString("PlayerName", "Ann");
        On(Wired<Launcher>("Launcher"));
        NewLoadingScreen();
        MenuContext context = new GameObject("Main menu").AddComponent<MenuContext>();
        _menu = Wired<HostGameMenuController>("Host menu", context.gameObject);
        GameObject go = _menu.gameObject;
        _roomCode = Get<TMP_InputField>(_menu, "_roomCodeInputField");
        _buildTime = Get<TMP_InputField>(_menu, "_buildTimeInputField");
        _flags = Get<TMP_Dropdown>(_menu, "_flagDropdown");
        _raceType = Get<TMP_Dropdown>(_menu, "_raceTypeDropdown");
        _flagImage = Get<Image>(_menu, "_flagImage");
        _players = Get<Slider>(_menu, "_maxPlayersSlider");
        _spectators = Get<Slider>(_menu, "_maxSpectatorsSlider");
        _spectator = Get<Toggle>(_menu, "_spectatorToggle");
        _start = Get<Button>(_menu, "_startButton");
        _error = Get<TMP_Text>(_menu, "_errorText");
        Set(_menu, "_speedRecordSelector", _speed = Selector("Speed", go));
        Set(_menu, "_slalomSelector", _slalom = Selector("Slalom", go));
        Set(_menu, "_manoeuvrabilitySelector", _circuit = Selector("Circuit", go));
        Set(_menu, "_championshipSelector", _championship = Selector("Championship", go));
        // The inventory contains a "Gold" flag under "misc" between the two country flags.
        Set(_menu, "_inventory", Inventory(Flag("Estonia"), Flag("Gold", "misc"), Flag("Finland")));
        CourseOptions courses = ScriptableObject.CreateInstance<CourseOptions>();
        // The second argument is a map's player limit. The room's MaxPlayers ends up as the
        // smallest limit among the chosen maps.
        courses.speedRecordData.Add(Map("Speed bay", 10, MapWeatherInfo.Sunny, "Speed record"));
        courses.slalomData.Add(Map("Slalom bay", 10, MapWeatherInfo.Sunny, "Slalom"));
        courses.slalomData.Add(Map("Slalom river", 6, MapWeatherInfo.CloudLow, "Slalom"));
        courses.circuitData.Add(Map("Circuit bay", 4, MapWeatherInfo.Sunny, "Manoeuvrability"));
        // The championship map lists two scenes, and both are added to the room's course list.
        courses.championshipData.Add(Map("Championship bay", 8, MapWeatherInfo.Sunny, "Championship setup scene", "Championship"));
        Set(_menu, "_courseOptions", courses);
        _raceType.AddOptions(new List<string> { "Speed record", "Slalom", "Manoeuvrability", "Championship", "Energy boat challenge" });
        _players.maxValue = 10;
        _spectators.maxValue = 10;
        // The menu is activated only after all its fields are set, so its start-up code sees them.
        go.SetActive(true);
        Host.Step(1);
    }

    private Hashtable HostAndReadRoom()
    {
        // The click must be accepted, and five steps are enough for the room to be created.
        Assert.True(Host.Click(_start));
        Host.Step(5);
        Assert.True(PhotonNetwork.InRoom);
        return PhotonNetwork.CurrentRoom.CustomProperties;
    }

    [Fact]
    public void HostingASlalomCreatesTheRoomAndOpensTheLobby()
    {
        Host.Choose(_raceType, 1);
        // Next moves the slalom picker to its second map, "Slalom river".
        Host.Click(Get<Button>(_slalom, "_nextButton"));
        Host.EndEdit(_roomCode, "HOSTED");
        Host.EndEdit(_buildTime, "600");
        Host.Slide(_players, 8);
        Host.Slide(_spectators, 2);
        Host.Choose(_flags, 1);

        Hashtable room = HostAndReadRoom();

        Assert.Equal("HOSTED", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(new[] { "Slalom" }, (string[])room["Courses"]);
        Assert.Equal(new[] { "Slalom river" }, (string[])room[RoomPropertiesUtility.MAP_KEY]);
        // The slider asked for 8 players but the chosen map allows 6, so 6 is stored. Pool is
        // Random, and the build time is stored as an int.
        Assert.Equal((1, 6, 2, (int)PropertyPoolHolder.PoolType.Random, 600), ((int)room["RaceType"], (int)room["MaxPlayers"], (int)room["MaxSpectators"], (int)room["Pool"], (int)room["BuildTime"]));
        // Dropdown option 1 is stored as flag 2, so the dropdown's option numbers and the stored
        // flag numbers are not the same.
        Assert.Equal(2, PhotonNetwork.LocalPlayer.GetFlag());
        Assert.True(PhotonNetwork.LocalPlayer.IsPlayer());

        // 120 steps give the loading screen time to switch to the lobby scene.
        Host.Step(120);
        Assert.Equal("Lobby Menu scene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RaceTypeShowsPickersSpectatorHostsAll()
    {
        System.Func<bool[]> shown = () => new[] { _speed, _slalom, _circuit, _championship }.Select(s => s.gameObject.activeInHierarchy).ToArray();
        // Race type 0 (speed record) shows only its own picker. Type 2 shows the circuit picker,
        // and type 4 shows all four pickers.
        Assert.Equal(new[] { true, false, false, false }, shown());
        Host.Choose(_raceType, 2);
        Assert.Equal(new[] { false, false, true, false }, shown());
        Host.Choose(_raceType, 4);
        Assert.Equal(new[] { true, true, true, true }, shown());
        Host.EndEdit(_buildTime, "300");
        Host.Slide(_players, 9);
        Host.Click(_spectator);
        // Hosting as a spectator disables the flag dropdown and hides the flag image.
        Assert.False(_flags.interactable || _flagImage.gameObject.activeSelf);

        Hashtable room = HostAndReadRoom();

        Assert.Equal(new[] { "Speed record", "Slalom", "Manoeuvrability", "Championship setup scene", "Championship" }, (string[])room["Courses"]);
        Assert.Equal(new[] { "Speed bay", "Slalom bay", "Circuit bay", "Championship bay" }, (string[])room[RoomPropertiesUtility.MAP_KEY]);
        Assert.Equal(4, room["RaceType"]);
        // The slider asked for 9 players, but the smallest map limit among 10, 10, 4 and 8 is 4.
        Assert.Equal(4, room["MaxPlayers"]);
        Assert.True(PhotonNetwork.LocalPlayer.IsSpectator());
    }

    [Fact]
    public void BuildTimeMustBeUnderAnHour()
    {
        Host.EndEdit(_buildTime, "ten");
        Assert.False(_start.interactable);
        // Non-numeric text disables start and shows the message.
        Assert.Equal("Build time must be a number", _error.text.Trim());

        // 3600 is rejected and 3599 is the highest build time accepted. A valid value re-enables
        // start and hides the error.
        Host.EndEdit(_buildTime, "3600");
        Assert.False(_start.interactable);
        Assert.Equal("Build time must be between 0 and 3599", _error.text.Trim());

        Host.EndEdit(_buildTime, "3599");
        Assert.True(_start.interactable);
        Assert.False(_error.gameObject.activeSelf);
    }
}
