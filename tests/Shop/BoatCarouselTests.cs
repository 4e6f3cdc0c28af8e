/*
 * ShopSceneTest builds components on inactive objects and fills each of their null UI fields with
 * a child of its own, much as the editor would hold them. Activate turns the objects on once the
 * tests have wired them. Inventory supplies one default item per shop category, plus a second
 * flag. BoatCarouselTests uses these to open the shop offline with a save of one or more boats. It
 * then clicks through the boat carousel, checking the new-boat slot at the boat limit, creating,
 * cancelling, deleting, renaming, readying and editing boats.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// Scene objects as the editor holds them: each empty UI field of a component points at a child of its own.
public abstract class ShopSceneTest : GameTest
{
    /// <summary>
    /// A null field of one of these types gets a child carrying that component, and the child's own
    /// null fields are filled in the same way.
    /// </summary>
    private static readonly Type[] Widgets = { typeof(Button), typeof(Image), typeof(Slider), typeof(TMP_InputField), typeof(DottedSlider), typeof(ShopPropertyBar), typeof(ShopCameraController) };

    /// <summary>
    /// The setup callback runs while the object is still inactive, so a test can set fields before
    /// Activate.
    /// </summary>
    protected static T New<T>(string name, Action<T> setup = null, bool prefab = false) where T : Component
    {
        T c = (T)New(prefab ? Host.CreatePrefab(name) : new GameObject(name), typeof(T));
        setup?.Invoke(c);
        return c;
    }

    private static Component New(GameObject go, Type type)
    {
        // The object is inactive while the component is added, so it is not enabled until a test
        // activates it.
        go.SetActive(false);
        Component c = go.AddComponent(type);
        // The walk reads declared fields from the type itself up through its base classes,
        // stopping before MonoBehaviour, so private fields of base classes are filled as well.
        for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                // A field that already holds a value is left alone. A GameObject field gets a new
                // object named after the field, a TMP_Text field gets a TextMeshProUGUI, widget
                // types recurse, and a Gradient or a type named List… or UnityEvent… gets a
                // default instance. For example, a null Button field "_nextButton" becomes a child
                // named "_nextButton" that carries a Button.
                object v = f.GetValue(c) != null ? null
                    : ft == typeof(GameObject) ? new GameObject(f.Name)
                    : ft == typeof(TMP_Text) ? new GameObject(f.Name).AddComponent<TextMeshProUGUI>()
                    : Array.IndexOf(Widgets, ft) >= 0 ? New(new GameObject(f.Name), ft)
                    : ft == typeof(Gradient) || ft.Name.StartsWith("List") || ft.Name.StartsWith("UnityEvent") ? Activator.CreateInstance(ft) : null;
                if (v == null) continue;
                f.SetValue(c, v);
                // Unity objects are parented under the component and set active themselves, but
                // they stay hidden until the inactive parent is activated. Lists, events and
                // gradients are only stored.
                if (v is UnityEngine.Object o) { GameObject child = o as GameObject ?? ((Component)o).gameObject; child.transform.SetParent(c.transform); child.SetActive(true); }
            }
        return c;
    }

    protected static void Activate(params Component[] cs)
    {
        foreach (Component c in cs) c.gameObject.SetActive(true);
    }

    /// <summary>
    /// The id serves as both the unique id and the display name; the unlock group and the
    /// description are empty strings.
    /// </summary>
    private static List<T> Items<T>(string id) where T : ShopItem
    {
        T item = ScriptableObject.CreateInstance<T>();
        item.UniqueId = item.DisplayName = id;
        item.UnlockGroup = item.Description = "";
        return new List<T> { item };
    }

    // The parts of the default save's boat, and a second flag.
    protected static ShopInventory Inventory()
    {
        HullShopItem hull = Items<HullShopItem>("default_hull_lana")[0];
        hull.Visual = Host.CreatePrefab("Lana");
        hull.Visual.AddComponent<Sticker>().GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        hull.FairingItems = Items<FairingShopItem>("default_fairing");
        hull.MaterialItems = Items<MaterialShopItem>("default_material");
        hull.FoilItems = Items<FoilShopItem>("default_no_foil");
        hull.FoilItems[0].Visual = Host.CreatePrefab("No foil");
        hull.SolarPanelItems = Items<SolarPanelShopItem>("default_solar_panel_1");
        var propellers = Items<PropellerShopItem>("default_propeller");
        propellers[0].Visual = Host.CreatePrefab("Propeller");
        var flags = Items<FlagShopItem>("default_flag");
        // There are two flags: "default_flag" and "flag_nl".
        flags.AddRange(Items<FlagShopItem>("flag_nl"));
        foreach (var flag in flags) flag.Icon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        var inventory = ScriptableObject.CreateInstance<ShopInventory>();
        Set(inventory, "_hulls", new List<HullShopItem> { hull });
        Set(inventory, "_motors", Items<MotorShopItem>("default_motor"));
        Set(inventory, "_propellers", propellers);
        Set(inventory, "_batteries", Items<BatteryShopItem>("default_battery"));
        Set(inventory, "_flags", flags);
        Set(inventory, "_gadgets", Items<GadgetShopItem>("default_no_gadget"));
        Set(inventory, "_suits", Items<SuitShopItem>("default_suit"));
        Set(inventory, "_helmets", Items<HelmetShopItem>("default_helmet"));
        Set(inventory, "_colors", Items<ColorShopItem>("default_color_1"));
        return inventory;
    }
}

public class BoatCarouselTests : ShopSceneTest
{
    private BoatScrollSelector _carousel;
    private ShopItemCategoryScrollSelector _categories;
    private ShopManager _shop;
    private MenuPopup _popup;

    // The "Building shop scene" in an offline room.
    private void OpenShop(int maxBoats, int selected, params string[] extraBoats)
    {
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("Offline", new RoomOptions { CustomRoomProperties = new Hashtable { ["Courses"] = new[] { "Slalom" } } });
        Host.Step(1);
        ShopInventory inventory = Inventory();
        SaveManager save = New<SaveManager>("Save manager");
        Activate(save);
        // Each extra boat is a copy of the first saved boat under a new name, so the save lists
        // "Lana" first and then the extras.
        foreach (string name in extraBoats) save.SaveBoat(new BoatData(save.Boats[0]) { Name = name });
        save.SaveSelectedBoatIndex(selected);
        _popup = New<MenuPopup>("Popup");
        // The Rigidbody, BoatConfiguration and ShopPreview are added while the builder is still
        // inactive.
        var builder = New<ShopBoatBuilder>("Boat", b => Set(b, "_inventory", inventory));
        builder.gameObject.AddComponent<Rigidbody>();
        builder.gameObject.AddComponent<BoatConfiguration>();
        builder.gameObject.AddComponent<ShopPreview>();
        _shop = New<ShopManager>("Shop manager", s => Set(Set(Set(s, "_inventory", inventory), "_boatBuilder", builder), "_maxBoatCount", maxBoats));
        var stats = New<ShopStatisticsPanel>("Statistics", p => Set(p, "_boatBuilder", builder));
        var items = New<ShopItemScrollSelector>("Items", i => Set(Set(i, "_boatBuilder", builder), "_statisticsPanel", stats));
        _categories = New<ShopItemCategoryScrollSelector>("Categories", c => Set(c, "_itemSelector", items));
        var colors = ScriptableObject.CreateInstance<RaceColors>();
        colors.ErrorTextColor = Color.red;
        _carousel = New<BoatScrollSelector>("Boats", b => Set(Set(Set(b, "_categorySelector", _categories), "_statisticsPanel", stats), "_raceColors", colors));
        // Carousel, categories and items refer to each other, so these links are set once all
        // three exist.
        Set(_categories, "_boatSelector", _carousel);
        Set(items, "_categorySelector", _categories);
        // Everything is activated together after wiring; one step then runs, and the setup must
        // log no exception.
        Activate(_popup, builder, _shop, stats, items, _categories, _carousel);
        Host.Step(1);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }

    private Button B(string name) => Get<Button>(_carousel, name);
    private string Text(string name) => Get<TMP_Text>(_carousel, name).text;
    private string Name => Get<TMP_InputField>(_carousel, "_boatNameInputField").text;
    private static List<string> Saved => SaveManager.Instance.Boats.ConvertAll(b => b.Name);

    [Fact]
    public void TheCarouselShowsTheSavedBoatAndCyclesThroughTheNewBoatSlot()
    {
        // The limit is 2 boats and Wave, at index 1, is selected, so both counters read "2/2".
        OpenShop(2, 1, "Wave");
        Assert.Equal("Wave", Name);
        Assert.Equal("2/2", Text("_boatCountText"));
        Assert.Equal("2/2", Text("_selectedBoatIndexText"));
        Assert.False(_categories.gameObject.activeSelf);
        Assert.True(Get<Button>(_shop, "_readyButton").interactable);

        // Going next from the last boat shows the new-boat slot. At the 2/2 limit its button is
        // disabled, the count turns red, edit and delete are hidden, and ready is disabled.
        Host.Click(B("_nextButton"));
        Assert.True(B("_newBoatButton").gameObject.activeSelf);
        Assert.False(B("_newBoatButton").interactable);
        Assert.Equal(Color.red, Get<TMP_Text>(_carousel, "_boatCountText").color);
        Assert.False(B("_editButton").gameObject.activeSelf);
        Assert.False(B("_deleteButton").gameObject.activeSelf);
        Assert.True(Get<GameObject>(_shop, "_newBoatVisual").activeSelf);
        Assert.False(Get<Button>(_shop, "_readyButton").interactable);

        // Next from the new-boat slot wraps to Lana at index 0; two steps back pass the slot again
        // and return to Wave.
        Host.Click(B("_nextButton"));
        Assert.Equal("Lana", Name);
        Assert.Equal("1/2", Text("_selectedBoatIndexText"));
        Host.Click(B("_previousButton"));
        Host.Click(B("_previousButton"));
        Assert.Equal("Wave", Name);
        Assert.Equal("default_hull_lana", _shop.ConfirmedItems[ShopItemCategory.Hull].UniqueId);
    }

    [Fact]
    public void ANewBoatOpensTheHullChoiceAndCancellingItDeletesTheBoat()
    {
        OpenShop(10, 0);
        // With one boat out of ten, going back from index 0 reaches the new-boat slot.
        Host.Click(B("_previousButton"));
        // The new boat is saved as "Boat 2" and selected, and the hull category opens with its
        // next button hidden.
        Host.Click(B("_newBoatButton"));
        Assert.Equal(new[] { "Lana", "Boat 2" }, Saved);
        Assert.Equal(1, SaveManager.Instance.SelectedBoatIndex);
        Assert.False(_carousel.gameObject.activeSelf);
        Assert.Equal(ShopItemCategory.Hull.GetDisplayName(), Get<TMP_Text>(_categories, "_categoryNameText").text);
        Assert.False(Get<Button>(_categories, "_nextButton").gameObject.activeSelf);

        Host.Step(1);
        // Backing out of a new boat's hull choice deletes that boat and returns to the carousel at
        // index 0.
        Host.Click(Get<Button>(_categories, "_backButton"));
        Assert.Equal(new[] { "Lana" }, Saved);
        Assert.True(_carousel.gameObject.activeSelf);
        Assert.Equal(0, SaveManager.Instance.SelectedBoatIndex);
    }

    [Fact]
    public void DeletingAsksFirstThenShowsThePreviousBoat()
    {
        OpenShop(10, 1, "Wave");
        Host.Click(B("_deleteButton"));
        Assert.Equal("Are you sure you want to delete Wave?", Get<TMP_Text>(_popup, "_message").text);

        // Confirming the deletion removes Wave and shows Lana; delete is disabled while only one
        // boat remains.
        Host.Click(Get<Button>(_popup, "_yesButton"));
        Assert.Equal(new[] { "Lana" }, Saved);
        Assert.Equal("Lana", Name);
        Assert.Equal(0, SaveManager.Instance.SelectedBoatIndex);
        Assert.False(B("_deleteButton").interactable);
    }

    [Fact]
    public void EditingRenamingAndReadySaveTheShownBoat()
    {
        OpenShop(10, 1, "Wave");
        // Two nexts from Wave pass the new-boat slot and reach Lana. Renaming saves the new name,
        // but the selected index stays 1 until ready is clicked.
        Host.Click(B("_nextButton"));
        Host.Click(B("_nextButton"));
        Host.EndEdit(Get<TMP_InputField>(_carousel, "_boatNameInputField"), "Speedy");
        Assert.Equal(new[] { "Speedy", "Wave" }, Saved);
        Assert.Equal(1, SaveManager.Instance.SelectedBoatIndex);
        Host.Click(B("_readyButton"));
        Assert.Equal(0, SaveManager.Instance.SelectedBoatIndex);

        Host.Click(B("_nextButton"));
        // Editing selects the shown boat (index 1) and opens its categories at the fairing, not at
        // the hull as a new boat does.
        Host.Click(B("_editButton"));
        Assert.Equal(1, SaveManager.Instance.SelectedBoatIndex);
        Assert.False(_carousel.gameObject.activeSelf);
        Assert.Equal(ShopItemCategory.HullFairing.GetDisplayName(), Get<TMP_Text>(_categories, "_categoryNameText").text);
    }
}
