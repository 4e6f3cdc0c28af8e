/*
 * Builds interface scene objects and test assets in code for the interface tests. Ui adds a bare
 * component, and Wired adds one to an inactive object whose empty engine and TMPro reference
 * fields are filled with child objects. Because the object stays inactive, the caller can set
 * private fields before the component's Awake or OnEnable runs, then activate it with On or
 * SetActive. Race opens an offline room with bots, and the smaller helpers create flag, inventory
 * and map assets. Selector and NewScoreboard chain these helpers in that order: wire, set, then
 * activate.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Base of the interface tests: what their scenes and assets hold.</summary>
public abstract class InterfaceTest : GameTest
{
    /// <summary>
    /// The new object is active, so the component starts at once; a null parent leaves the object
    /// at the scene root.
    /// </summary>
    protected static T Ui<T>(string name, GameObject parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        return go.AddComponent<T>();
    }

    /// <summary>The component on a new inactive object, its empty engine and UI fields filled with child objects.</summary>
    protected static T Wired<T>(string name, GameObject parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent?.transform);
        T component = go.AddComponent<T>();
        // Walks from T up to MonoBehaviour so that private fields declared in base classes are
        // also filled; DeclaredOnly keeps each field from being visited again through a subclass.
        for (Type type = typeof(T); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type kind = field.FieldType;
                // Skips fields that are already set, fields not holding a UnityEngine.Object, and
                // types outside UnityEngine* and TMPro. For example a Button field gets a child,
                // while a ShopInventory field (no namespace, read as "") stays null for the test
                // to set.
                if (field.GetValue(component) != null || !typeof(UnityEngine.Object).IsAssignableFrom(kind) || !(kind.Namespace ?? "").StartsWith("UnityEngine") && kind.Namespace != "TMPro")
                {
                    continue;
                }
                // Each filled field gets its own child, named after the field (for example
                // "_joinButton"), so the Get lookups in the tests reach distinct objects.
                GameObject child = new GameObject(field.Name);
                child.transform.SetParent(component.transform);
                // TMP_Text is abstract, so TextMeshProUGUI is added in its place. Non-component
                // engine types such as Sprite get null here, which is why Selector sets its
                // sprites by hand.
                object value = kind == typeof(GameObject) ? child : kind == typeof(Transform) ? child.transform
                    : typeof(Component).IsAssignableFrom(kind) ? child.AddComponent(kind == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : kind) : null;
                field.SetValue(component, value);
            }
        }
        return component;
    }

    /// <summary>An offline room started with the named bots (flag 1); the local player (flag 0) and the bots registered.</summary>
    protected static PlayerUtility Race(ExitGames.Client.Photon.Hashtable properties, params string[] bots)
    {
        // A null table is replaced; a table that is passed in gains the BotCount key in place.
        properties = properties ?? new ExitGames.Client.Photon.Hashtable();
        properties["BotCount"] = bots.Length;
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("race", new Photon.Realtime.RoomOptions { CustomRoomProperties = properties });
        PhotonNetwork.LocalPlayer.SetToPlayer();
        // The local player takes flag 0 before the step, while each bot template below uses flag
        // 1.
        PhotonNetwork.LocalPlayer.SetFlag(0);
        Host.Step(1);
        GameObject go = new GameObject("Player utility");
        // The object stays inactive until the templates are in the BotManager and PlayerUtility is
        // added, so both components start together with their data in place.
        go.SetActive(false);
        List<BotTemplate> templates = new List<BotTemplate>();
        foreach (string name in bots)
        {
            BotTemplate template = ScriptableObject.CreateInstance<BotTemplate>();
            template.Name = name;
            template.FlagIndex = 1;
            templates.Add(template);
        }
        Set(go.AddComponent<BotManager>(), "_botTemplates", templates);
        PlayerUtility utility = go.AddComponent<PlayerUtility>();
        go.SetActive(true);
        return utility;
    }

    /// <summary>
    /// Each call makes a new 4x4 sprite pivoted at its corner, so tests can tell icons apart with
    /// Assert.Same.
    /// </summary>
    protected static Sprite NewSprite() => UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);

    protected static FlagShopItem Flag(string name, string group = "")
    {
        FlagShopItem flag = ScriptableObject.CreateInstance<FlagShopItem>();
        // The name serves as both display name and unique id. A non-empty group such as "misc"
        // leaves the flag out of the join menu's dropdown.
        flag.DisplayName = flag.UniqueId = name;
        flag.UnlockGroup = group;
        flag.Icon = NewSprite();
        return flag;
    }

    protected static ShopInventory Inventory(params FlagShopItem[] flags)
    {
        ShopInventory inventory = ScriptableObject.CreateInstance<ShopInventory>();
        Set(inventory, "_flags", new List<FlagShopItem>(flags));
        return inventory;
    }

    protected static MapData Map(string name, int maxPlayers, MapWeatherInfo weather, params string[] scenes)
    {
        MapData map = ScriptableObject.CreateInstance<MapData>();
        map.UniqueName = name;
        map.MaxPlayerCount = maxPlayers;
        map.Weather = weather;
        map.SceneNames = scenes;
        map.MapSprite = NewSprite();
        return map;
    }

    protected static CourseScrollSelector Selector(string name, GameObject parent)
    {
        // The holder makes the dotted slider a sibling of the selector rather than one of its
        // wired children.
        GameObject holder = new GameObject(name + " group");
        holder.transform.SetParent(parent.transform);
        CourseScrollSelector selector = Wired<CourseScrollSelector>(name, holder);
        DottedSlider dots = Ui<DottedSlider>("Dots", holder);
        // The dot prefab holds an Image; the carousel test reads each dot's colour.
        Set(dots, "_dotPrefab", Host.CreatePrefab("Dot").AddComponent<Image>());
        Set(selector, "_indexerSlider", dots);
        Set(selector, "_sunnySprite", NewSprite());
        Set(selector, "_cloudySprite", NewSprite());
        return On(selector);
    }

    /// <summary>
    /// Activates the component's object and returns the same component, so it can wrap a chain of
    /// Wired and Set calls.
    /// </summary>
    protected static T On<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    protected static Scoreboard NewScoreboard()
    {
        Scoreboard board = Wired<Scoreboard>("Scoreboard");
        // The row template is wired under a prefab and activated before it is handed to the board.
        Set(board, "_itemPrefab", On(Wired<ScoreboardItem>("Row", Host.CreatePrefab("Scoreboard item"))));
        Set(board, "_hideOnShow", new HideableSidePanel[0]);
        // A UnityEvent is not a UnityEngine.Object, so Wired leaves it null; it is created here
        // before the board is activated.
        board.OnAllReadyEvent = new UnityEngine.Events.UnityEvent<List<string>>();
        return On(board);
    }
}
