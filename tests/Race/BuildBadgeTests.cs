/*
 * Checks the build scene's player badges. A room is filled with the local player, a second player
 * and a spectator, and each of them instantiates a "BuildPlayer". StartBadges then creates three
 * badges over a shared three-flag inventory and starts the build. The assertions follow each
 * badge's name, flag icon, ready icon and strike-through as the second player turns ready and then
 * leaves. An offline variant checks that the only badge shows the local player.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class BuildBadgeTests : BuildSceneTest
{
    // The host "A" (flag 1), the remote "B" (flag 2) and the spectator "C" build; the scene starts the build.
    [Fact]
    public void BadgesShowFlagAndNameOfEachPlayerFollowTheReadyStateAndStrikeOutALeaver()
    {
        // The nickname is set before connecting, so the local player is "A" and takes the first
        // badge.
        PhotonNetwork.NickName = "A";
        PhotonNetwork.ConnectUsingSettings();
        Host.Step(1);
        PhotonNetwork.CreateRoom("Room", new RoomOptions { PublishUserId = true, CustomRoomProperties = new Hashtable { { "BuildTime", 90 } } });
        Host.Step(1);
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { { "mode", "Player" }, { "flag", 1 } });
        // B joins as a player that is not yet ready; C joins as a spectator whose ready flag is
        // already true.
        Player b = Host.RemotePlayerJoins("B", new Hashtable { { "mode", "Player" }, { "flag", 2 }, { "ready", false } });
        Player c = Host.RemotePlayerJoins("C", new Hashtable { { "mode", "Spectator" }, { "flag", 0 }, { "ready", true } });
        Host.Step(1);
        Make<PlayerUtility>("Players");
        OpenBuildScene(Pool());
        PhotonView bView = Host.RemoteInstantiate(b, "BuildPlayer", Vector3.zero, Quaternion.identity).GetComponent<PhotonView>();
        Host.RemoteInstantiate(c, "BuildPlayer", Vector3.zero, Quaternion.identity);
        Host.Step(2);

        // Badges are created only now, after every player's BuildPlayer object exists.
        var (badges, flags) = StartBadges();

        Assert.Equal(new[] { "A", "B" }, new[] { Name(badges[0]).text, Name(badges[1]).text });
        // A player's "flag" property indexes the shared flag list: A's 1 selects flags[1] and B's
        // 2 selects flags[2].
        Assert.Equal(new[] { flags[1].Icon, flags[2].Icon }, new[] { Flag(badges[0]), Flag(badges[1]) });
        // The third badge stays hidden because C is a spectator, which leaves only two players to
        // show.
        Assert.False(badges[2].gameObject.activeSelf);
        Assert.False(Ready(badges[1]).activeSelf);
        // The ready RPC arrives on B's own view, so only badge 1's ready icon turns on and A's
        // stays off.
        Host.RemoteRpc(b, bView, "SetReadyStateRPC", true);
        Host.Step(1);
        Assert.True(Ready(badges[1]).activeSelf);
        Assert.False(Ready(badges[0]).activeSelf);

        // After B leaves, its badge keeps its place but its name is struck through and its ready
        // icon is hidden; A's name keeps the normal style.
        Host.RemotePlayerLeaves(b);
        Host.Step(2);
        Assert.Equal(FontStyles.Strikethrough, Name(badges[1]).fontStyle);
        Assert.False(Ready(badges[1]).activeSelf);
        Assert.Equal(FontStyles.Normal, Name(badges[0]).fontStyle);

        // "D" builds before its ready state has reached this client.
        Player d = Host.RemotePlayerJoins("D", new Hashtable { { "mode", "Player" } });
        Host.Step(1);
        GameObject dPlayer = Host.RemoteInstantiate(d, "BuildPlayer", Vector3.zero, Quaternion.identity);
        Host.Step(1);
        // D's object is still set up and named with its nickname in brackets, with no exception
        // logged, even though it has no "ready" property.
        Assert.EndsWith("[D]", dPlayer.name);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }

    [Fact]
    public void OfflineTheBadgeShowsTheLocalPlayer()
    {
        PhotonNetwork.NickName = "Solo";
        // Flag 2 must make the single badge show flags[2].Icon.
        PhotonNetwork.LocalPlayer.SetFlag(2);
        OfflineRoom(new Hashtable { { "BuildTime", 90 } });
        OpenBuildScene(Pool());
        Host.Step(2);

        var (badges, flags) = StartBadges();
        Assert.Equal("Solo", Name(badges[0]).text);
        Assert.Same(flags[2].Icon, Flag(badges[0]));
    }

    // The scene's three badges, over an inventory of three flags, shown when the build starts.
    private static (List<BuildPlayerIndicator>, List<FlagShopItem>) StartBadges()
    {
        var flags = new List<FlagShopItem>();
        var badges = new List<BuildPlayerIndicator>();
        for (int i = 0; i < 3; i++)
        {
            flags.Add(ScriptableObject.CreateInstance<FlagShopItem>());
            flags[i].Icon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            var badge = Make<BuildPlayerIndicator>("Badge" + i);
            // Every badge's inventory holds the same list object, which the loop keeps filling. By
            // the time OnBuildStarted runs, all three flags are in it, so flag indices 1 and 2
            // resolve for every badge.
            Set(Set(badge, "_flagImage", Make<Image>("Flag")), "_ReadyIcon", new GameObject("Ready"));
            Set(Set(badge, "_nameText", Make<TextMeshProUGUI>("Name")), "_inventory", Set(ScriptableObject.CreateInstance<ShopInventory>(), "_flags", flags));
            badges.Add(badge);
        }
        // The manager receives all three badges before OnBuildStarted is called, which is the
        // moment the badges are filled.
        Set(Make<BuildPlayerIndicatorManager>("Badges"), "_indicators", badges).OnBuildStarted();
        return (badges, flags);
    }

    /// <summary>
    /// These three helpers read the badge's private UI fields so the assertions can inspect what it
    /// shows.
    /// </summary>
    private static TMP_Text Name(BuildPlayerIndicator badge) => Get<TMP_Text>(badge, "_nameText");

    private static Sprite Flag(BuildPlayerIndicator badge) => Get<Image>(badge, "_flagImage").sprite;

    private static GameObject Ready(BuildPlayerIndicator badge) => Get<GameObject>(badge, "_ReadyIcon");
}
