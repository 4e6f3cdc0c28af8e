/*
 * Tests the join-game menu. OpenMenu builds a launcher, a menu context carrying a room code and a
 * wired join menu with a flag inventory. It keeps the menu's inner widgets for the asserts, then
 * activates the menu and steps once so that saved preferences are read. The tests check loading of
 * saved values, nickname validation, that choices are stored, joining a remote room by code, and
 * how join errors are shown.
 */
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JoinGameMenuTests : InterfaceTest
{
    private MenuContext _context;
    private JoinGameMenuController _menu;
    private TMP_InputField _roomCode, _nickname;
    private TMP_Dropdown _flags;
    private Image _flagImage;
    private Button _join;
    private TMP_Text _error;

    private void OpenMenu(string roomCode, params FlagShopItem[] flags)
    {
        // The launcher is built and active before the menu starts.
        On(Wired<Launcher>("Launcher"));
        _context = new GameObject("Main menu").AddComponent<MenuContext>();
        _context.RoomCode = roomCode;
        // The menu is a child of the context object, and its widget fields are the children that
        // Wired created.
        _menu = Wired<JoinGameMenuController>("Join menu", _context.gameObject);
        _roomCode = Get<TMP_InputField>(_menu, "_roomCodeInputField");
        _nickname = Get<TMP_InputField>(_menu, "_nicknameInputField");
        _flags = Get<TMP_Dropdown>(_menu, "_flagDropdown");
        _flagImage = Get<Image>(_menu, "_flagImage");
        _join = Get<Button>(_menu, "_joinButton");
        _error = Get<TMP_Text>(_menu, "_errorText");
        // The inventory goes in while the menu is still inactive, so the dropdown is built from it
        // on activation.
        Set(_menu, "_inventory", Inventory(flags));
        _menu.gameObject.SetActive(true);
        Host.Step(1);
    }

    [Fact]
    public void OpeningFillsInSavedNameFlagAndCode()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        PlayerPrefs.SetInt("PlayerFlag", 1);
        FlagShopItem finnish = Flag("Finland");
        // Gold is in the "misc" group and is left out of the dropdown. The saved PlayerFlag 1 is
        // therefore dropdown index 1, which is Finland, and Finland's icon is shown.
        OpenMenu("ROOM1", Flag("Estonia"), Flag("Gold", "misc"), finnish);

        Assert.Equal(new[] { "Estonia", "Finland" }, _flags.options.ConvertAll(o => o.text));
        Assert.Equal("Ann", _nickname.text);
        Assert.Equal("Ann", PhotonNetwork.NickName);
        Assert.Equal(1, _flags.value);
        Assert.Same(finnish.Icon, _flagImage.sprite);
        Assert.Equal("ROOM1", _roomCode.text);
        Assert.False(_error.gameObject.activeSelf);
    }

    [Fact]
    public void EmptyNicknameDisablesJoining()
    {
        OpenMenu("", Flag("Estonia"));

        Assert.False(_join.interactable);
        // A valid nickname enables joining and is saved at once under PlayerName.
        Host.EndEdit(_nickname, "Bo");
        Assert.True(_join.interactable);
        Assert.Equal("Bo", PlayerPrefs.GetString("PlayerName"));
        // Clearing the name disables joining and shows the error, but PhotonNetwork.NickName keeps
        // the last valid "Bo".
        Host.EndEdit(_nickname, "");

        Assert.False(_join.interactable);
        Assert.True(_error.gameObject.activeSelf);
        Assert.Equal("Nickname can not be empty", _error.text.Trim());
        Assert.Equal("Bo", PhotonNetwork.NickName);
    }

    [Fact]
    public void FlagAndRoomCodeAreRemembered()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        FlagShopItem finnish = Flag("Finland");
        OpenMenu("", Flag("Estonia"), finnish);

        // Without a grouped flag, dropdown index 1 and inventory index 1 coincide, and the
        // dropdown index is what goes into PlayerFlag.
        Host.Choose(_flags, 1);
        Host.EndEdit(_roomCode, "ABC");

        Assert.Equal(1, PlayerPrefs.GetInt("PlayerFlag", 0));
        Assert.Same(finnish.Icon, _flagImage.sprite);
        Assert.Equal("ABC", _context.RoomCode);
    }

    [Fact]
    public void JoiningByCodeEntersTheRoomWithTheFlag()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        // A remote player "Bob" creates ROOM1 with four slots, so the join by code has a room to
        // find.
        Host.RemoteCreateRoom("Bob", "ROOM1", new RoomOptions { MaxPlayers = 4 });
        OpenMenu("ROOM1", Flag("Estonia"), Flag("Gold", "misc"), Flag("Finland"));
        // Dropdown index 1 is Finland, which sits at inventory index 2 behind the hidden Gold; the
        // player's flag property expects 2, not 1.
        Host.Choose(_flags, 1);

        // Click returns whether the button accepted the click; it must be interactable here.
        Assert.True(Host.Click(_join));
        Host.Step(5);

        Assert.True(PhotonNetwork.InRoom);
        Assert.Equal("ROOM1", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(2, PhotonNetwork.LocalPlayer.GetFlag());
        Assert.True(PhotonNetwork.LocalPlayer.IsPlayer());
        Assert.Equal("Ann", PhotonNetwork.LocalPlayer.NickName);
    }

    [Fact]
    public void FailedJoinsShowPhotonsMessage()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        // No room named NOPE exists, so the join fails and Photon's message is shown.
        OpenMenu("NOPE", Flag("Estonia"));

        Host.Click(_join);
        Host.Step(5);
        Assert.False(PhotonNetwork.InRoom);
        Assert.True(_error.gameObject.activeSelf);
        Assert.Equal("Game does not exist", _error.text);

        // With an empty code the failed join shows a different message.
        Host.EndEdit(_roomCode, "");
        Host.Click(_join);
        Host.Step(5);
        Assert.Equal("No match found", _error.text);
    }
}
