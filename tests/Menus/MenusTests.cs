using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class MenusTests : GameTest
{
    private static string s_serverUrl;

    protected static T Add<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    protected static T Build<T>(params object[] fields) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(component, (string)fields[i], fields[i + 1]);
        }
        go.SetActive(true);
        return component;
    }

    protected static Sprite NewSprite() => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);

    protected static TMP_Text Text() => Add<TextMeshProUGUI>();

    protected static TMP_Dropdown Dropdown(params string[] options)
    {
        TMP_Dropdown dropdown = Add<TMP_Dropdown>();
        dropdown.AddOptions(new System.Collections.Generic.List<string>(options));
        return dropdown;
    }

    protected static LoadingScreen NewLoadingScreen() => Build<LoadingScreen>(
        "_LoadingScreen", Add<CanvasGroup>(), "_welcomeScreen", Add<CanvasGroup>(), "_message", Text(),
        "_sceneHelper", ScriptableObject.CreateInstance<SceneHelper>(), "_fadeImage0", Add<Image>(),
        "_fadeImage1", Add<Image>(), "_fadeImage2", Add<Image>(), "_fadeImage3", Add<Image>(), "_fadeImage4", Add<Image>());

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
        PhotonNetwork.CreateRoom("ROOM1", new RoomOptions { CustomRoomProperties = props, IsVisible = visible, PublishUserId = true });
        Host.Step(1);
    }

    protected static PlayerUtility NewPlayerUtility() => Add<PlayerUtility>();

    protected static void UseWebServer()
    {
        if (s_serverUrl == null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new Thread(() => Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
            s_serverUrl = "http://127.0.0.1:" + port;
            Thread.Sleep(300);
        }
        GameServer.Url = s_serverUrl;
    }

    protected static void AwaitServer()
    {
        for (int i = 0; i < 5; i++)
        {
            Host.Step(1);
            Host.WaitForWebRequests();
        }
        Host.Step(2);
    }

    protected static int Seconds(float s) => Mathf.CeilToInt(s * 60f) + 1;
}
