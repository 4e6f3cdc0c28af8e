/*
 * Tests the lobby by building its scene objects in code. A host test calls CreateRoom and then
 * OpenLobby. A joiner test calls JoinRoom, which lets a remote host load the lobby and builds the
 * scene through Host.SceneBuilder once this client follows. BuildLobby wires the player entry
 * prefab, the lobby menu and the lobby manager with shared flags, and Entry reads list rows in
 * order. The tests cover entry text, ready state, the start button, kicking, role switches,
 * joining over the player limit and the scene changes.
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

/// <summary>Builds the objects the lobby, building and podium scenes hold, for the tests of this folder.</summary>
public abstract class SceneTest : GameTest
{
    /// <summary>
    /// The object stays inactive so callers can set fields before its scripts start.
    /// </summary>
    protected static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The child is active, but it only runs once its parent is activated.
    /// </summary>
    protected static GameObject Child(GameObject parent, string name = "child")
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// The child is named after the component type, for example "Button".
    /// </summary>
    protected static T Child<T>(GameObject parent) where T : Component => Child(parent, typeof(T).Name).AddComponent<T>();

    protected static Sprite NewSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);

    /// <summary>
    /// Flags get ids flag0, flag1 and so on, each with its own icon; Set returns the inventory.
    /// </summary>
    protected static ShopInventory Flags(int count)
    {
        List<FlagShopItem> flags = new List<FlagShopItem>();
        for (int i = 0; i < count; i++)
        {
            FlagShopItem flag = ScriptableObject.CreateInstance<FlagShopItem>();
            flag.UniqueId = "flag" + i;
            flag.Icon = NewSprite();
            flags.Add(flag);
        }
        return Set(ScriptableObject.CreateInstance<ShopInventory>(), "_flags", flags);
    }

    protected static MenuPopup NewMenuPopup()
    {
        GameObject root = Root("Popup");
        MenuPopup popup = root.AddComponent<MenuPopup>();
        Set(popup, "_popupScreen", Child(root, "screen"));
        Set(popup, "_yesButton", Child<Button>(root));
        Set(popup, "_yesButtonLabel", Child<TextMeshProUGUI>(root));
        Set(popup, "_noButton", Child<Button>(root));
        Set(popup, "_noButtonLabel", Child<TextMeshProUGUI>(root));
        Set(popup, "_title", Child<TextMeshProUGUI>(root));
        Set(popup, "_message", Child<TextMeshProUGUI>(root));
        // The popup's object is activated only after all its parts are set.
        root.SetActive(true);
        return popup;
    }

    /// <summary>Connects and creates (as master) an online room with the lobby's room properties.</summary>
    protected static void CreateRoom(int maxPlayers = 4, int maxSpectators = 4, string mode = "Player", int flag = 0)
    {
        // The nickname is set before connecting, and one step follows each of connect, create and
        // the property change.
        PhotonNetwork.NickName = "Me";
        PhotonNetwork.ConnectUsingSettings();
        Host.Step(1);
        Hashtable props = new Hashtable
        {
            ["MaxPlayers"] = maxPlayers, ["MaxSpectators"] = maxSpectators, ["BuildTime"] = 120, ["RaceType"] = 0,
            ["Map"] = new[] { "speed00" }, ["Courses"] = new[] { "Speed record" }, ["CourseNr"] = 0,
        };
        // A hidden room that publishes user ids and keeps a leaving player's slot for 60000 ms.
        PhotonNetwork.CreateRoom("ABCD", new RoomOptions { IsVisible = false, PublishUserId = true, PlayerTtl = 60000, CustomRoomProperties = props });
        Host.Step(1);
        // The local mode and flag are set only after the room exists.
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { ["mode"] = mode, ["flag"] = flag });
        Host.Step(1);
    }

    /// <summary>
    /// Remote players start not ready, with flag 1 by default.
    /// </summary>
    protected static Hashtable Remote(string mode, int flag = 1) => new Hashtable { ["mode"] = mode, ["flag"] = flag, ["ready"] = false };
}

public class LobbyManagerTests : SceneTest
{
    private LobbyManager _manager;
    private Button _start, _ready;
    private Transform _list;
    /// <summary>
    /// One three-flag inventory serves both the entries and the menu, so icons can be compared by
    /// index.
    /// </summary>
    private ShopInventory _inventory = Flags(3);
    private MenuPopup _popup;

    /// <summary>The host opens the lobby: the objects the "Lobby Menu scene" holds start.</summary>
    private void OpenLobby()
    {
        BuildLobby();
        Host.Step(2);
    }

    /// <summary>From the main menu, joins by code the room where a remote host has loaded the lobby; returns the host.</summary>
    private Player JoinRoom(string hostMode, int maxPlayers = 4)
    {
        // Unlike CreateRoom, these properties have no Courses or CourseNr.
        Hashtable props = new Hashtable { ["MaxPlayers"] = maxPlayers, ["MaxSpectators"] = 4, ["BuildTime"] = 120, ["RaceType"] = 0, ["Map"] = new[] { "speed00" } };
        Player host = Host.RemoteCreateRoom("Host", "ABCD", new RoomOptions { PublishUserId = true, CustomRoomProperties = props }, Remote(hostMode));
        Host.RemoteLoadLevel(host, "Lobby Menu scene");
        // The lobby is built only when this client loads the lobby scene after the host.
        Host.SceneBuilder = scene => { if (scene.name == "Lobby Menu scene") BuildLobby(); };
        MainMenu menu = Build<MainMenu>("_launcher", Build<Launcher>());
        Host.Step(1);
        PhotonNetwork.NickName = "Me";
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { ["mode"] = "Player", ["flag"] = 0 });
        // The room code is set before JoinGame, after the nickname and properties.
        menu.SetRoomCode("ABCD");
        menu.JoinGame();
        // Five steps cover the join and the scene load that follows it.
        Host.Step(5);
        return host;
    }

    /// <summary>The "Lobby Menu scene": loading screen (kept from the start), popup, menu, lobby manager and the lobby player prefab.</summary>
    private void BuildLobby()
    {
        NewLoadingScreen();
        _popup = NewMenuPopup();

        GameObject prefab = Host.CreatePrefab("Lobby player");
        // The prefab is inactive while its fields are set. It is then registered under the name
        // "Lobby player", which the RemoteInstantiate calls use.
        prefab.SetActive(false);
        prefab.AddComponent<PhotonView>();
        LobbyPlayerManager entry = prefab.AddComponent<LobbyPlayerManager>();
        // _nameText and _kickButton are assigned directly, while the other fields go through Set.
        entry._nameText = Child<TextMeshProUGUI>(prefab);
        entry._kickButton = Child(prefab, "kick");
        Set(entry, "_readyIcon", Child(prefab, "ready"));
        Set(entry, "_roleImage", Child<Image>(prefab));
        Set(entry, "_spectatorIcon", NewSprite());
        Set(entry, "_inventory", _inventory);
        Host.AddPhotonPrefab(prefab);

        GameObject menuRoot = Root("Lobby menu");
        LobbyMenu menu = menuRoot.AddComponent<LobbyMenu>();
        Set(menu, "_startGameButton", _start = Child<Button>(menuRoot));
        Set(menu, "_readyButton", _ready = Child<Button>(menuRoot));
        Set(menu, "_notReadyButton", Child<Button>(menuRoot));
        // Each text field gets a child of its own.
        foreach (string text in new[] { "_roomCodeText", "_maxPlayersText", "_maxSpectatorsText", "_buildTimeText" })
        {
            Set(menu, text, Child<TextMeshProUGUI>(menuRoot));
        }
        TMP_Dropdown raceType = Child<TMP_Dropdown>(menuRoot);
        // The race type dropdown gets one "Speed record" option.
        raceType.options.Add(new TMP_Dropdown.OptionData("Speed record"));
        Set(menu, "_raceTypeDropdown", raceType);
        // Each course type gets its own map display, with its own text and images.
        foreach (string field in new[] { "_speedRecordSelector", "_slalomSelector", "_manoeuvrabilitySelector", "_championshipSelector" })
        {
            MapDisplay display = Child<MapDisplay>(menuRoot);
            Set(display, "_playerCountText", Child<TextMeshProUGUI>(menuRoot));
            Set(display, "_mapImage", Child<Image>(menuRoot));
            Set(display, "_weatherImage", Child<Image>(menuRoot));
            Set(menu, field, display);
        }
        Set(menu, "_hostOnly", new GameObject[0]);
        Set(menu, "_clientOnly", new GameObject[0]);
        Set(menu, "_inventory", _inventory);
        // The map name "speed00" matches the Map room property that both room helpers set.
        MapData speed = ScriptableObject.CreateInstance<MapData>();
        speed.UniqueName = "speed00";
        speed.Type = CourseType.Speed;
        CourseOptions options = ScriptableObject.CreateInstance<CourseOptions>();
        options.speedRecordData.Add(speed);
        Set(menu, "_courseOptions", options);

        GameObject root = Root("Lobby manager");
        _manager = root.AddComponent<LobbyManager>();
        Set(_manager, "_playerPrefab", prefab);
        Set(_manager, "_playerParent", _list = Child(root, "list").transform);
        Set(_manager, "_menu", menu);
        Set(_manager, "_spectatorOptionPopup", Child(root, "spectator option"));
        Set(_manager, "_playerOptionPopup", Child(root, "player option"));
        Set(_manager, "_forceStartPopup", Child(root, "force start"));
        GameObject selectorObject = Child(root, "selector");
        PlayerPropertySelector selector = selectorObject.AddComponent<PlayerPropertySelector>();
        Set(selector, "_display", Child<Image>(selectorObject));
        StickerCollection stickers = ScriptableObject.CreateInstance<StickerCollection>();
        stickers.sprites = new[] { NewSprite(), NewSprite() };
        // Stickers are stored under the property key "sticker", which the start test reads as 0.
        stickers.propertyKey = "sticker";
        Set(selector, "_options", stickers);
        Set(_manager, "_propertySelectors", new[] { selector });

        // The menu is activated before the manager that refers to it.
        menuRoot.SetActive(true);
        root.SetActive(true);
    }

    /// <summary>
    /// Entries are read by their order under the list transform.
    /// </summary>
    private LobbyPlayerManager Entry(int i) => _list.GetChild(i).GetComponent<LobbyPlayerManager>();

    [Fact]
    public void EnteringTheLobbyListsTheHostAsReadyPlayerWithItsFlag()
    {
        CreateRoom();
        OpenLobby();

        LobbyPlayerManager me = LobbyPlayerManager.LocalPlayerInstance;
        // The host's own entry is first, bold, marked "(Host)", has no kick button and is already
        // ready.
        Assert.Same(me, Entry(0));
        Assert.Equal("Me <b>(Host)</b>", me._nameText.text);
        Assert.Equal(FontStyles.Bold, me._nameText.fontStyle);
        Assert.False(me._kickButton.activeSelf);
        Assert.True(me.Ready);
        Assert.True(Get<GameObject>(me, "_readyIcon").activeSelf);
        // A player's role image shows its flag icon; flag 0 is the first item.
        Assert.Same(_inventory.GetFlagItems()[0].Icon, Get<Image>(me, "_roleImage").sprite);
        Assert.Equal(true, PhotonNetwork.LocalPlayer.CustomProperties["ready"]);
        Assert.True(_start.interactable);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }

    [Fact]
    public void TheHostSeesAJoiningPlayerNotReadyAndCanKickIt()
    {
        CreateRoom(mode: "Spectator");
        OpenLobby();
        // A spectator host with no players cannot start.
        Assert.False(_start.interactable);

        Player other = Host.RemotePlayerJoins("Other", Remote("Player"));
        Host.Step(1);
        // A remote player joining enables starting, even before that player is ready.
        Assert.True(_start.interactable);
        Host.RemoteInstantiate(other, "Lobby player", Vector3.zero, Quaternion.identity);
        Host.Step(2);

        LobbyPlayerManager entry = Entry(1);
        Assert.Equal("Other", entry._nameText.text);
        Assert.Equal(FontStyles.Normal, entry._nameText.fontStyle);
        Assert.True(entry._kickButton.activeSelf);
        Assert.False(entry.Ready);
        Assert.Same(_inventory.GetFlagItems()[1].Icon, Get<Image>(entry, "_roleImage").sprite);
        // The spectator host's entry shows the spectator icon instead of a flag.
        Assert.Same(Get<Sprite>(Entry(0), "_spectatorIcon"), Get<Image>(Entry(0), "_roleImage").sprite);
        Assert.False(Get<bool>(_manager, "_isEveryoneReady"));

        // Kicking removes the player from the room and its entry from the list. Everyone left is
        // ready, yet start turns off because only the spectator host remains.
        entry.KickPlayer();
        Host.Step(2);
        Assert.Equal(1, PhotonNetwork.CurrentRoom.PlayerCount);
        Assert.DoesNotContain(other, PhotonNetwork.PlayerList);
        Assert.Equal(1, _list.childCount);
        Assert.True(Get<bool>(_manager, "_isEveryoneReady"));
        Assert.False(_start.interactable);

        Player guest = Host.RemotePlayerJoins("Guest", Remote("Spectator"));
        Host.Step(1);
        Host.RemoteInstantiate(guest, "Lobby player", Vector3.zero, Quaternion.identity);
        Host.Step(2);
        // A spectator switching to player enables starting again.
        Host.SetRemotePlayerProperties(guest, new Hashtable { ["mode"] = "Player" });
        Host.Step(1);
        Assert.True(_start.interactable);

        // A player whose ready state has not reached this client yet.
        Player late = Host.RemotePlayerJoins("Late", new Hashtable { ["mode"] = "Player", ["flag"] = 2 });
        Host.Step(1);
        Host.RemoteInstantiate(late, "Lobby player", Vector3.zero, Quaternion.identity);
        Host.Step(2);
        Assert.False(Entry(2).Ready);
        Assert.Same(_inventory.GetFlagItems()[2].Icon, Get<Image>(Entry(2), "_roleImage").sprite);
        // When Guest leaves, the list keeps the host and Late.
        Host.RemotePlayerLeaves(guest);
        Host.Step(2);
        Assert.Equal(2, _list.childCount);
        Assert.Equal(2, PhotonNetwork.PlayerList.Length);
    }

    [Fact]
    public void StartingTheGameClosesTheRoomCountsThePlayersAndLoadsTheBuildingShop()
    {
        CreateRoom();
        OpenLobby();
        // One player and one spectator join. The host is a player, so the starting count below is
        // 2.
        foreach (string mode in new[] { "Player", "Spectator" })
        {
            Player other = Host.RemotePlayerJoins(mode, Remote(mode));
            Host.Step(1);
            Host.RemoteInstantiate(other, "Lobby player", Vector3.zero, Quaternion.identity);
        }
        Host.Step(2);

        Host.Click(_start);
        Host.Step(1);
        // Starting closes and hides the room, stores the player count, and sets the local sticker
        // choice to 0.
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        Assert.False(PhotonNetwork.CurrentRoom.IsVisible);
        Assert.Equal(2, PhotonNetwork.CurrentRoom.CustomProperties["StartingPlayerCount"]);
        Assert.Equal(2, GameManager.DesiredPlayerCount);
        Assert.Equal(0, PhotonNetwork.LocalPlayer.CustomProperties["sticker"]);
        // The building shop loads within 120 steps.
        Host.Step(120);
        Assert.Equal("Building shop scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void APlayerOverTheLimitBecomesSpectatorOrLeaves()
    {
        // With one player slot already taken by the host, the local player is made a spectator and
        // offered to leave.
        JoinRoom("Player", maxPlayers: 1);

        Assert.Equal("Spectator", PhotonNetwork.LocalPlayer.CustomProperties["mode"]);
        Assert.True(Get<GameObject>(_popup, "_popupScreen").activeSelf);
        Assert.Equal("Leave", Get<TMP_Text>(_popup, "_noButtonLabel").text);
        // A non-host sees no kick button, even on its own entry.
        Assert.False(Entry(0)._kickButton.activeSelf);

        // Choosing Leave disconnects and returns to the main menu.
        Host.Click(Get<Button>(_popup, "_noButton"));
        Host.Step(120);
        Assert.False(PhotonNetwork.IsConnected);
        Assert.Equal("Main Menu scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AJoinerFollowsTheHostIntoTheLobbyAndTheBuildingShop()
    {
        Player host = JoinRoom("Player");
        Host.RemoteInstantiate(host, "Lobby player", Vector3.zero, Quaternion.identity);
        Host.Step(2);

        // The joiner is in the lobby with ABCD recorded as the last room code, and its own entry
        // comes before the host's.
        Assert.Equal("Lobby Menu scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("ABCD", ReconnectHelper.LastRoomCode);
        Assert.Equal(new[] { "Me", "Host <b>(Host)</b>" }, new[] { Entry(0)._nameText.text, Entry(1)._nameText.text });

        // When the host loads the building shop, the joiner follows within two steps.
        Host.RemoteLoadLevel(host, "Building shop scene");
        Host.Step(2);
        Assert.Equal("Building shop scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WhenTheHostLeavesTheLobbyCloses()
    {
        Player host = JoinRoom("Player");
        Host.RemoteInstantiate(host, "Lobby player", Vector3.zero, Quaternion.identity);
        Host.Step(2);
        Assert.Equal("Host <b>(Host)</b>", Entry(1)._nameText.text);

        // Within three steps of the host leaving, the joiner is disconnected and back in the main
        // menu.
        Host.RemotePlayerLeaves(host);
        Host.Step(3);
        Assert.False(PhotonNetwork.IsConnected);
        Assert.Equal("Main Menu scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SwitchingRolesUpdatesTheIconForAllAndTheStartButton()
    {
        CreateRoom();
        OpenLobby();

        // The role change shows on the local entry's icon and on the start button after one step.
        _manager.SetLocalPlayerModeToSpectator();
        Host.Step(1);
        Assert.Equal("Spectator", PhotonNetwork.LocalPlayer.GetMode());
        Assert.Same(Get<Sprite>(Entry(0), "_spectatorIcon"), Get<Image>(Entry(0), "_roleImage").sprite);
        Assert.False(_start.interactable);

        _manager.SetLocalPlayerModeToPlayer();
        Host.Step(1);
        Assert.Same(_inventory.GetFlagItems()[0].Icon, Get<Image>(Entry(0), "_roleImage").sprite);
        Assert.True(_start.interactable);

        // A spectator stays while a player joins and leaves in the same step; the local player is
        // still a player, so starting stays enabled.
        Host.RemotePlayerJoins("Spectator", Remote("Spectator"));
        Host.RemotePlayerLeaves(Host.RemotePlayerJoins("Player", Remote("Player")));
        Host.Step(1);
        Assert.True(_start.interactable);
    }

    [Fact]
    public void TheReadyButtonsSetTheLocalReadyState()
    {
        JoinRoom("Player");
        Assert.False(Entry(0).Ready);

        // The entry and the buttons change at once on the click, while the ready property appears
        // only after a step.
        Host.Click(_ready);
        Assert.True(Entry(0).Ready);
        Assert.True(Get<GameObject>(Entry(0), "_readyIcon").activeSelf);
        Assert.False(_ready.gameObject.activeSelf);
        Assert.True(Get<bool>(_manager, "_isEveryoneReady"));
        Host.Step(1);
        Assert.Equal(true, PhotonNetwork.LocalPlayer.CustomProperties["ready"]);
    }
}
