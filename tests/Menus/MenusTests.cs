/*
 * Shared helpers for the menu tests: quick builders for components, sprites, dropdowns and the
 * popup, room setup in offline or online mode, and frame-based waiting. The room and server
 * helpers step Host themselves, so a test can use the room or the replies right after calling
 * them.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class MenusTests : GameTest
{
    /// <summary>
    /// Each component gets its own new GameObject, named after the type unless a name is given.
    /// </summary>
    protected static T Add<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    protected static Sprite NewSprite() => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);

    protected static TMP_Text Text() => Add<TextMeshProUGUI>();

    protected static TMP_Dropdown Dropdown(params string[] options)
    {
        TMP_Dropdown dropdown = Add<TMP_Dropdown>();
        dropdown.AddOptions(new System.Collections.Generic.List<string>(options));
        return dropdown;
    }

    protected static MenuPopup NewPopup() => Build<MenuPopup>("_popupScreen", new GameObject("Popup"), "_yesButton", Add<Button>(),
        "_yesButtonLabel", Text(), "_noButton", Add<Button>(), "_noButtonLabel", Text(), "_title", Text(), "_message", Text());

    protected static void OfflineRoom(Hashtable props)
    {
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("offline", new RoomOptions { CustomRoomProperties = props });
        Host.Step(1);
    }

    protected static void OnlineRoom(Hashtable props, bool visible = true)
    {
        PhotonNetwork.ConnectUsingSettings();
        Host.Step(1);
        // The online room is always named ROOM1, which the lobby test reads back as the room code;
        // PublishUserId makes players' UserIds visible in the room, and the network tests send
        // them in events.
        PhotonNetwork.CreateRoom("ROOM1", new RoomOptions { CustomRoomProperties = props, IsVisible = visible, PublishUserId = true });
        Host.Step(1);
    }

    protected static PlayerUtility NewPlayerUtility() => Add<PlayerUtility>();

    protected static void AwaitServer()
    {
        // Runs five rounds of one frame plus waiting for pending web requests, then two more
        // frames.
        for (int i = 0; i < 5; i++)
        {
            Host.Step(1);
            Host.WaitForWebRequests();
        }
        Host.Step(2);
    }

    /// <summary>
    /// Converts seconds to frames at 60 per second, rounded up, plus one: Seconds(1.5f) is 91 and
    /// Seconds(10) is 601.
    /// </summary>
    protected static int Seconds(float s) => Mathf.CeilToInt(s * 60f) + 1;
}
