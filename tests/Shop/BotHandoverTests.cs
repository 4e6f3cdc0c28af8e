/*
 * Checks that a bot spawned while the local client is only a guest in a room hosted by Host gives
 * no input, and that it starts driving once Host makes the local player the master client.
 */
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using UnityEngine;
using Xunit;

public class BotHandoverTests : GameTest
{
    [Fact]
    public void BotsDriveOnWhenTheLocalClientBecomesMaster()
    {
        Host.RemoteCreateRoom("Host", "ABCD", new RoomOptions { PublishUserId = true, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { ["BotCount"] = 1 } });
        PhotonNetwork.ConnectUsingSettings();
        Host.Step(1);
        PhotonNetwork.JoinRoom("ABCD");
        Host.Step(1);
        BotTests.NewBotManager(BotTests.Template("bot_bolt", "Bolt", "motor_x"));
        BotTests.NewCourse();
        BotController controller = BotTests.NewBotBoat(new Vector3(6, 0, 0), 0);
        controller.GetComponent<BoatOwnerProperties>().InitializeRPC("bot_bolt");
        Host.Step(70);
        Assert.Equal(Vector2.zero, BotTests.Input(controller));

        // Three frames after the handover, the handler is enabled and the bot holds its lane at x
        // = 6 with no steering and the template curve's 0.8 power.
        Host.MakeMasterClient(PhotonNetwork.LocalPlayer);
        Host.Step(3);
        Assert.True(controller._inputHandler.IsInputEnabled);
        Assert.Equal(new Vector2(0f, 0.8f), BotTests.Input(controller));
    }
}
