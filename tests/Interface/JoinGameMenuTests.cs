using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JoinGameMenuTests : GameTest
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
        Make.Launcher();
        _context = new GameObject("Main menu").AddComponent<MenuContext>();
        _context.RoomCode = roomCode;
        GameObject go = new GameObject("Join menu");
        go.SetActive(false);
        go.transform.SetParent(_context.transform);
        _menu = go.AddComponent<JoinGameMenuController>();
        Set(_menu, "_roomCodeInputField", _roomCode = Make.Ui<TMP_InputField>("Room code", go));
        Set(_menu, "_nicknameInputField", _nickname = Make.Ui<TMP_InputField>("Nickname", go));
        Set(_menu, "_flagDropdown", _flags = Make.Ui<TMP_Dropdown>("Flags", go));
        Set(_menu, "_flagImage", _flagImage = Make.Ui<Image>("Flag", go));
        Set(_menu, "_joinButton", _join = Make.Ui<Button>("Join", go));
        Set(_menu, "_errorText", _error = Make.Ui<TextMeshProUGUI>("Error", go));
        Set(_menu, "_inventory", Make.Inventory(flags));
        go.SetActive(true);
        Host.Step(1);
    }

    [Fact]
    public void OpeningTheMenuFillsInTheSavedNameFlagAndRoomCode()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        PlayerPrefs.SetInt("PlayerFlag", 1);
        FlagShopItem finnish = Make.Flag("Finland");
        OpenMenu("ROOM1", Make.Flag("Estonia"), Make.Flag("Gold", "misc"), finnish);

        Assert.Equal(new[] { "Estonia", "Finland" }, _flags.options.ConvertAll(o => o.text));
        Assert.Equal("Ann", _nickname.text);
        Assert.Equal("Ann", PhotonNetwork.NickName);
        Assert.Equal(1, _flags.value);
        Assert.Same(finnish.Icon, _flagImage.sprite);
        Assert.Equal("ROOM1", _roomCode.text);
        Assert.False(_error.gameObject.activeSelf);
        Assert.True(_join.interactable);
    }

    [Fact]
    public void AnEmptyNicknameDisablesJoiningUntilANameIsTyped()
    {
        OpenMenu("", Make.Flag("Estonia"));

        Assert.False(_join.interactable);
        Host.EndEdit(_nickname, "Bo");
        Assert.True(_join.interactable);
        Assert.Equal("Bo", PlayerPrefs.GetString("PlayerName"));
        Host.EndEdit(_nickname, "");

        Assert.False(_join.interactable);
        Assert.True(_error.gameObject.activeSelf);
        Assert.Equal("Nickname can not be empty", _error.text.Trim());
        Assert.Equal("Bo", PhotonNetwork.NickName);
    }

    [Fact]
    public void ChoosingAFlagAndARoomCodeIsRemembered()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        FlagShopItem finnish = Make.Flag("Finland");
        OpenMenu("", Make.Flag("Estonia"), finnish);

        Host.Choose(_flags, 1);
        Host.EndEdit(_roomCode, "ABC");

        Assert.Equal(1, PlayerPrefs.GetInt("PlayerFlag", 0));
        Assert.Same(finnish.Icon, _flagImage.sprite);
        Assert.Equal("ABC", _context.RoomCode);
    }

    [Fact]
    public void JoiningByCodeEntersTheHostsRoomAsAPlayerWithTheChosenFlag()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        Host.RemoteCreateRoom("Bob", "ROOM1", new RoomOptions { MaxPlayers = 4 });
        OpenMenu("ROOM1", Make.Flag("Estonia"), Make.Flag("Finland"));
        Host.Choose(_flags, 1);

        Assert.True(Host.Click(_join));
        Host.Step(5);

        Assert.True(PhotonNetwork.InRoom);
        Assert.Equal("ROOM1", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(1, PhotonNetwork.LocalPlayer.GetFlag());
        Assert.True(PhotonNetwork.LocalPlayer.IsPlayer());
        Assert.Equal("Ann", PhotonNetwork.LocalPlayer.NickName);
    }

    [Fact]
    public void AFailedJoinShowsPhotonsMessage()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        OpenMenu("NOPE", Make.Flag("Estonia"));

        Host.Click(_join);
        Host.Step(5);

        Assert.False(PhotonNetwork.InRoom);
        Assert.True(_error.gameObject.activeSelf);
        Assert.Equal("Game does not exist", _error.text);
    }

    [Fact]
    public void JoiningWithoutACodeAndNoOpenRoomShowsTheRandomJoinFailure()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        OpenMenu("", Make.Flag("Estonia"));

        Host.Click(_join);
        Host.Step(5);

        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal("No match found", _error.text);
    }
}
