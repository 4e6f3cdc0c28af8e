using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>What the scenes and assets of the interface tests hold.</summary>
internal static class Make
{
    public static T Ui<T>(string name, GameObject parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        return go.AddComponent<T>();
    }

    public static void OfflineRoom()
    {
        Photon.Pun.PhotonNetwork.OfflineMode = true;
        Photon.Pun.PhotonNetwork.CreateRoom("race");
        Photon.Pun.PhotonNetwork.LocalPlayer.SetToPlayer();
        StandIn.Host.Step(1);
    }

    public static Sprite Sprite() => UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);

    public static FlagShopItem Flag(string name, string group = "")
    {
        FlagShopItem flag = ScriptableObject.CreateInstance<FlagShopItem>();
        flag.DisplayName = name;
        flag.UniqueId = name;
        flag.UnlockGroup = group;
        flag.Icon = Sprite();
        return flag;
    }

    public static ShopInventory Inventory(params FlagShopItem[] flags)
    {
        ShopInventory inventory = ScriptableObject.CreateInstance<ShopInventory>();
        typeof(ShopInventory).GetField("_flags", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(inventory, new List<FlagShopItem>(flags));
        return inventory;
    }

    public static MapData Map(string name, int maxPlayers, MapWeatherInfo weather, params string[] scenes)
    {
        MapData map = ScriptableObject.CreateInstance<MapData>();
        map.UniqueName = name;
        map.MaxPlayerCount = maxPlayers;
        map.Weather = weather;
        map.SceneNames = scenes;
        map.MapSprite = Sprite();
        return map;
    }

    /// <summary>A course carousel under its own parent, with its buttons, page dots and images.</summary>
    public static CourseScrollSelector Selector(string name, GameObject parent, out Button previous, out Button next)
    {
        GameObject holder = new GameObject(name + " group");
        holder.transform.SetParent(parent.transform);
        CourseScrollSelector selector = Ui<CourseScrollSelector>(name, holder);
        previous = Ui<Button>("Previous", holder);
        next = Ui<Button>("Next", holder);
        DottedSlider dots = Ui<DottedSlider>("Dots", holder);
        Set(dots, "_dotPrefab", StandIn.Host.CreatePrefab("Dot").AddComponent<Image>());
        Set(selector, "_previousButton", previous);
        Set(selector, "_nextButton", next);
        Set(selector, "_indexerSlider", dots);
        Set(selector, "_playerCountText", Ui<TextMeshProUGUI>("Players", holder));
        Set(selector, "_mapImage", Ui<Image>("Map", holder));
        Set(selector, "_weatherImage", Ui<Image>("Weather", holder));
        Set(selector, "_sunnySprite", Sprite());
        Set(selector, "_cloudySprite", Sprite());
        return selector;
    }

    /// <summary>The loading screen prefab: two canvas groups, a message and five radial images.</summary>
    public static LoadingScreen LoadingScreen()
    {
        GameObject go = new GameObject("Loading screen");
        go.SetActive(false);
        LoadingScreen screen = go.AddComponent<LoadingScreen>();
        Set(screen, "_LoadingScreen", Ui<CanvasGroup>("Loading", go));
        Set(screen, "_welcomeScreen", Ui<CanvasGroup>("Welcome", go));
        Set(screen, "_message", Ui<TextMeshProUGUI>("Message", go));
        Set(screen, "_sceneHelper", ScriptableObject.CreateInstance<SceneHelper>());
        for (int i = 0; i < 5; i++)
        {
            Set(screen, "_fadeImage" + i, Ui<Image>("Fade " + i, go));
        }
        go.SetActive(true);
        return screen;
    }

    public static Launcher Launcher()
    {
        GameObject go = new GameObject("Launcher");
        go.SetActive(false);
        Launcher launcher = go.AddComponent<Launcher>();
        Set(launcher, "_joinFailedText", Ui<TextMeshProUGUI>("Join failed", go));
        Set(launcher, "_spectateFailedText", Ui<TextMeshProUGUI>("Spectate failed", go));
        go.SetActive(true);
        return launcher;
    }

    /// <summary>The race HUD's scoreboard, with its row prefab.</summary>
    public static Scoreboard Scoreboard()
    {
        GameObject go = new GameObject("Scoreboard");
        go.SetActive(false);
        Scoreboard board = go.AddComponent<Scoreboard>();
        GameObject item = StandIn.Host.CreatePrefab("Scoreboard item");
        ScoreboardItem prefab = item.AddComponent<ScoreboardItem>();
        foreach (string field in new[] { "_positionText", "_nameText", "_timeText", "_pointText" })
        {
            Set(prefab, field, Ui<TextMeshProUGUI>(field, item));
        }
        Set(prefab, "_flagImage", Ui<Image>("Flag", item));
        Set(board, "_layout", new GameObject("Layout").transform);
        Set(board, "_itemPrefab", prefab);
        Set(board, "_canvas", go.AddComponent<Canvas>());
        Set(board, "_canvasGroup", go.AddComponent<CanvasGroup>());
        Set(board, "_skipCountdownButton", new GameObject("Skip"));
        Set(board, "_countdownText", Ui<TextMeshProUGUI>("Countdown", go));
        Set(board, "_countdownImage", Ui<Image>("Countdown fill", go));
        Set(board, "_countdownPanel", new GameObject("Countdown panel"));
        Set(board, "_timeHeader", new GameObject("Time header"));
        Set(board, "_timeText", Ui<TextMeshProUGUI>("Time", go));
        Set(board, "_speedText", Ui<TextMeshProUGUI>("Speed", go));
        Set(board, "_pointHeader", new GameObject("Point header"));
        Set(board, "_hideOnShow", new HideableSidePanel[0]);
        board.OnAllReadyEvent = new UnityEngine.Events.UnityEvent<List<string>>();
        go.SetActive(true);
        return board;
    }

    public static void Set(object target, string field, object value)
    {
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            System.Reflection.FieldInfo info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        throw new System.MissingFieldException(field);
    }
}
