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

// Scene objects as the editor holds them: every empty UI field of a component points at an object of its own.
public abstract class ShopSceneTest : GameTest
{
    private static readonly Type[] Widgets = { typeof(Button), typeof(Image), typeof(Slider), typeof(TMP_InputField), typeof(DottedSlider), typeof(ShopPropertyBar), typeof(ShopCameraController) };

    protected static T New<T>(string name, Action<T> setup = null) where T : Component
    {
        T c = (T)New(name, typeof(T));
        setup?.Invoke(c);
        return c;
    }

    protected static T Prefab<T>(string name) where T : Component
    {
        T c = Host.CreatePrefab(name).AddComponent<T>();
        Fill(c);
        return c;
    }

    private static void Fill(Component c)
    {
        GameObject Child(string name) { var go = new GameObject(name); go.transform.SetParent(c.transform); return go; }
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                if (f.GetValue(c) != null) continue;
                if (ft == typeof(GameObject)) f.SetValue(c, Child(f.Name));
                else if (ft == typeof(TMP_Text)) f.SetValue(c, Child(f.Name).AddComponent<TextMeshProUGUI>());
                else if (Array.IndexOf(Widgets, ft) >= 0) { Component w = New(f.Name, ft); w.transform.SetParent(c.transform); f.SetValue(c, w); Activate(w); }
                else if (ft == typeof(Gradient) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(ft)) f.SetValue(c, Activator.CreateInstance(ft));
            }
    }

    private static Component New(string name, Type type)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        Component c = go.AddComponent(type);
        Fill(c);
        return c;
    }

    protected static void Activate(params Component[] cs)
    {
        foreach (Component c in cs) c.gameObject.SetActive(true);
    }

    protected static T Item<T>(string id) where T : ShopItem
    {
        T item = ScriptableObject.CreateInstance<T>();
        item.UniqueId = item.DisplayName = id;
        item.UnlockGroup = item.Description = "";
        return item;
    }

    // The shop's assets holding the parts of the default save's boat.
    protected static ShopInventory Inventory()
    {
        HullShopItem hull = Item<HullShopItem>("default_hull_lana");
        hull.Visual = Host.CreatePrefab("Lana");
        hull.Visual.AddComponent<Sticker>().GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        hull.FairingItems = new List<FairingShopItem> { Item<FairingShopItem>("default_fairing") };
        hull.MaterialItems = new List<MaterialShopItem> { Item<MaterialShopItem>("default_material") };
        hull.FoilItems = new List<FoilShopItem> { Item<FoilShopItem>("default_no_foil") };
        hull.FoilItems[0].Visual = Host.CreatePrefab("No foil");
        hull.SolarPanelItems = new List<SolarPanelShopItem> { Item<SolarPanelShopItem>("default_solar_panel_1") };
        PropellerShopItem propeller = Item<PropellerShopItem>("default_propeller");
        propeller.Visual = Host.CreatePrefab("Propeller");
        FlagShopItem flag = Item<FlagShopItem>("default_flag");
        flag.Icon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        ShopInventory inventory = ScriptableObject.CreateInstance<ShopInventory>();
        Set(inventory, "_hulls", new List<HullShopItem> { hull });
        Set(inventory, "_motors", new List<MotorShopItem> { Item<MotorShopItem>("default_motor") });
        Set(inventory, "_propellers", new List<PropellerShopItem> { propeller });
        Set(inventory, "_batteries", new List<BatteryShopItem> { Item<BatteryShopItem>("default_battery") });
        Set(inventory, "_flags", new List<FlagShopItem> { flag, Item<FlagShopItem>("flag_nl") });
        Set(inventory, "_gadgets", new List<GadgetShopItem> { Item<GadgetShopItem>("default_no_gadget") });
        Set(inventory, "_suits", new List<SuitShopItem> { Item<SuitShopItem>("default_suit") });
        Set(inventory, "_helmets", new List<HelmetShopItem> { Item<HelmetShopItem>("default_helmet") });
        Set(inventory, "_colors", new List<ColorShopItem> { Item<ColorShopItem>("default_color_1") });
        return inventory;
    }
}

public class BoatCarouselTests : ShopSceneTest
{
    private BoatScrollSelector _carousel;
    private ShopItemCategoryScrollSelector _categories;
    private ShopManager _shop;
    private MenuPopup _popup;
    private RaceColors _colors;

    // The "Building shop scene" in an offline room, with the saved boats, the preview boat, the statistics and both selectors.
    private void OpenShop(int maxBoats, int selected, params string[] extraBoats)
    {
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("Offline", new RoomOptions { CustomRoomProperties = new Hashtable { { "Courses", new[] { "Slalom" } } } });
        Host.Step(1);
        ShopInventory inventory = Inventory();
        SaveManager save = New<SaveManager>("Save manager");
        Activate(save);
        foreach (string name in extraBoats) save.SaveBoat(new BoatData(save.Boats[0]) { Name = name });
        save.SaveSelectedBoatIndex(selected);
        _popup = New<MenuPopup>("Popup");
        ShopBoatBuilder builder = New<ShopBoatBuilder>("Boat", b => Set(b, "_inventory", inventory));
        builder.gameObject.AddComponent<Rigidbody>().useGravity = false;
        builder.gameObject.AddComponent<BoatConfiguration>();
        builder.gameObject.AddComponent<ShopPreview>();
        _shop = New<ShopManager>("Shop manager", s => Set(Set(Set(s, "_inventory", inventory), "_boatBuilder", builder), "_maxBoatCount", maxBoats));
        ShopStatisticsPanel stats = New<ShopStatisticsPanel>("Statistics", p => Set(p, "_boatBuilder", builder));
        ShopItemScrollSelector items = New<ShopItemScrollSelector>("Items", i => Set(Set(i, "_boatBuilder", builder), "_statisticsPanel", stats));
        _categories = New<ShopItemCategoryScrollSelector>("Categories", c => Set(c, "_itemSelector", items));
        _colors = ScriptableObject.CreateInstance<RaceColors>();
        _colors.LightTextColor = Color.white;
        _colors.ErrorTextColor = Color.red;
        _carousel = New<BoatScrollSelector>("Boats", b => Set(Set(Set(b, "_categorySelector", _categories), "_statisticsPanel", stats), "_raceColors", _colors));
        Set(_categories, "_boatSelector", _carousel);
        Set(items, "_categorySelector", _categories);
        Activate(_popup, builder, _shop, stats, items, _categories, _carousel);
        Host.Step(1);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }

    private T Field<T>(string name) => Get<T>(_carousel, name);
    private string Text(string name) => Field<TMP_Text>(name).text;
    private Button Ready => Get<Button>(_shop, "_readyButton");

    [Fact]
    public void TheCarouselShowsTheSavedBoatAndCyclesThroughTheNewBoatSlot()
    {
        OpenShop(2, 1, "Wave");
        Assert.Equal("Wave", Field<TMP_InputField>("_boatNameInputField").text);
        Assert.Equal("2/2", Text("_boatCountText"));
        Assert.Equal("2/2", Text("_selectedBoatIndexText"));
        Assert.False(_categories.gameObject.activeSelf);
        Assert.True(Ready.interactable);

        Host.Click(Field<Button>("_nextButton"));
        Button newBoat = Field<Button>("_newBoatButton");
        Assert.True(newBoat.gameObject.activeSelf);
        Assert.False(newBoat.interactable);
        Assert.Equal(Color.red, Field<TMP_Text>("_boatCountText").color);
        Assert.False(Field<Button>("_editButton").gameObject.activeSelf);
        Assert.False(Field<Button>("_deleteButton").gameObject.activeSelf);
        Assert.True(Get<GameObject>(_shop, "_newBoatVisual").activeSelf);
        Assert.False(Ready.interactable);

        Host.Click(Field<Button>("_nextButton"));
        Assert.Equal("Lana", Field<TMP_InputField>("_boatNameInputField").text);
        Assert.Equal("1/2", Text("_selectedBoatIndexText"));
        Host.Click(Field<Button>("_previousButton"));
        Host.Click(Field<Button>("_previousButton"));
        Assert.Equal("Wave", Field<TMP_InputField>("_boatNameInputField").text);
        Assert.Equal("default_hull_lana", _shop.ConfirmedItems[ShopItemCategory.Hull].UniqueId);
    }

    [Fact]
    public void ANewBoatOpensTheHullChoiceAndCancellingItDeletesTheBoat()
    {
        OpenShop(10, 0);
        Host.Click(Field<Button>("_previousButton"));
        Assert.True(Field<Button>("_newBoatButton").interactable);

        Host.Click(Field<Button>("_newBoatButton"));
        Assert.Equal(new[] { "Lana", "Boat 2" }, SaveManager.Instance.Boats.ConvertAll(b => b.Name));
        Assert.Equal(1, SaveManager.Instance.SelectedBoatIndex);
        Assert.False(_carousel.gameObject.activeSelf);
        Assert.True(_categories.gameObject.activeSelf);
        Assert.Equal(ShopItemCategory.Hull.GetDisplayName(), Get<TMP_Text>(_categories, "_categoryNameText").text);
        Assert.False(Get<Button>(_categories, "_nextButton").gameObject.activeSelf);

        Host.Step(1);
        Host.Click(Get<Button>(_categories, "_backButton"));
        Assert.Equal(new[] { "Lana" }, SaveManager.Instance.Boats.ConvertAll(b => b.Name));
        Assert.True(_carousel.gameObject.activeSelf);
        Assert.Equal(0, SaveManager.Instance.SelectedBoatIndex);
    }

    [Fact]
    public void DeletingAsksFirstThenShowsThePreviousBoat()
    {
        OpenShop(10, 1, "Wave");
        Host.Click(Field<Button>("_deleteButton"));
        Assert.True(Get<GameObject>(_popup, "_popupScreen").activeSelf);
        Assert.Equal("Are you sure you want to delete Wave?", Get<TMP_Text>(_popup, "_message").text);
        Assert.Equal(2, SaveManager.Instance.Boats.Count);

        Host.Click(Get<Button>(_popup, "_yesButton"));
        Assert.Equal(new[] { "Lana" }, SaveManager.Instance.Boats.ConvertAll(b => b.Name));
        Assert.Equal("Lana", Field<TMP_InputField>("_boatNameInputField").text);
        Assert.Equal(0, SaveManager.Instance.SelectedBoatIndex);
        Assert.False(Field<Button>("_deleteButton").interactable);
    }

    [Fact]
    public void EditingRenamingAndReadySaveTheShownBoat()
    {
        OpenShop(10, 1, "Wave");
        Host.Click(Field<Button>("_nextButton"));
        Host.Click(Field<Button>("_nextButton"));
        Host.EndEdit(Field<TMP_InputField>("_boatNameInputField"), "Speedy");
        Assert.Equal(new[] { "Speedy", "Wave" }, SaveManager.Instance.Boats.ConvertAll(b => b.Name));
        Assert.Equal(1, SaveManager.Instance.SelectedBoatIndex);

        Host.Click(Field<Button>("_readyButton"));
        Assert.Equal(0, SaveManager.Instance.SelectedBoatIndex);

        Host.Click(Field<Button>("_nextButton"));
        Host.Click(Field<Button>("_editButton"));
        Assert.Equal(1, SaveManager.Instance.SelectedBoatIndex);
        Assert.False(_carousel.gameObject.activeSelf);
        Assert.Equal(ShopItemCategory.HullFairing.GetDisplayName(), Get<TMP_Text>(_categories, "_categoryNameText").text);
    }
}
