/*
 * Builds a one-hull shop inventory and a race boat carrying a ShopBoatBuilder. It checks that a
 * boat built from its owner's saved BoatData gets the expected mass, drag, foils, power, battery,
 * part positions, paint and flag. It also checks that the shop saves a confirmed item, creates a
 * new boat from the selected hull and resets the boat when the preview is hidden. Inventory and
 * NewBoat are internal because the shop panel tests build the shop scene from the same objects.
 */
using System.Collections.Generic;
using Photon.Pun;
using StandIn;
using UnityEngine;
using Xunit;

public class ShopBoatTests : GameTest
{
    /// <summary>
    /// Uses one string as both unique id and display name, so BoatData fields and the GetXByName
    /// lookups in the tests use that same string.
    /// </summary>
    private static T Item<T>(string id) where T : ShopItem
    {
        var item = ScriptableObject.CreateInstance<T>();
        item.UniqueId = id;
        item.DisplayName = id;
        return item;
    }

    /// <summary>
    /// Returns four corners of a 2 by 4 rectangle at height y, centred on the origin. Index 3 is
    /// (1, y, 2), the corner the race boat test reads back.
    /// </summary>
    private static Vector3[] Corners(float y)
    {
        return new[] { new Vector3(-1, y, -2), new Vector3(1, y, -2), new Vector3(-1, y, 2), new Vector3(1, y, 2) };
    }

    // An inventory with one hull (its visual holds the paintable body and the flag sticker) and its parts.
    internal static ShopInventory Inventory(out BoatData boat)
    {
        var hullVisual = Host.CreatePrefab("HullVisual");
        // The hull body and the sticker share this material, and the race test checks the body's
        // paint colour and the sticker's texture separately.
        var paint = new Material(Shader.Find("Standard"));
        hullVisual.AddComponent<MeshRenderer>().sharedMaterial = paint;
        hullVisual.AddComponent<Paintable>();
        var sticker = new GameObject("Sticker");
        sticker.transform.SetParent(hullVisual.transform);
        sticker.AddComponent<MeshRenderer>().sharedMaterial = paint;
        sticker.AddComponent<Sticker>();
        var hull = Item<HullShopItem>("hull");
        hull.Mass = 100;
        hull.Visual = hullVisual;
        // The race test reads these positions back. The hull sits at (0, 0.2, 0), the propeller at
        // (0, -0.1, -2), which is -0.3 plus the hull offset of 0.2, and the motor at the force
        // position.
        hull.HullOffset = new Vector3(0, 0.2f, 0);
        hull.PropellerPosition = new Vector3(0, -0.3f, -2);
        hull.MotorForcePosition = new Vector3(0, -0.3f, -2.2f);
        hull.FloatingPoints = Corners(0);
        hull.FoilPoints = Corners(-0.6f);
        hull.LinearDragMultiplier = new Vector3(2, 3, 4);
        var material = Item<MaterialShopItem>("carbon");
        // The 0.5 mass multiplier halves the hull's 100 in the expected configuration mass.
        material.MassMultiplier = 0.5f;
        var foil = Item<FoilShopItem>("foil");
        foil.Mass = 20;
        foil.Visual = Host.CreatePrefab("FoilVisual");
        var solar = Item<SolarPanelShopItem>("solar");
        solar.Mass = 3;
        solar.MaxIncomingPower = 400;
        var fairing = Item<FairingShopItem>("fairing");
        fairing.LinearDragMultiplier = new Vector3(1, 1, 0.5f);
        hull.FairingItems = new List<FairingShopItem> { fairing };
        hull.MaterialItems = new List<MaterialShopItem> { material };
        // The second foil, nofoil, gets zero mass and its own visual, and the shop test confirms
        // it to see the boat lose its foils.
        hull.FoilItems = new List<FoilShopItem> { foil, Item<FoilShopItem>("nofoil") };
        hull.FoilItems[1].Mass = 0;
        hull.FoilItems[1].Visual = Host.CreatePrefab("NoFoilVisual");
        hull.SolarPanelItems = new List<SolarPanelShopItem> { solar };
        var motor = Item<MotorShopItem>("motor");
        motor.Mass = 10;
        var propeller = Item<PropellerShopItem>("propeller");
        propeller.Visual = Host.CreatePrefab("PropellerVisual");
        propeller.PropulsiveEfficiency = 0.7f;
        var battery = Item<BatteryShopItem>("battery");
        battery.Mass = 5;
        battery.NominalCapacity = 5000;
        var flag = Item<FlagShopItem>("flag");
        flag.Icon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        var color = Item<ColorShopItem>("red");
        color.MaterialColor = Color.red;
        var inventory = ScriptableObject.CreateInstance<ShopInventory>();
        Set(inventory, "_hulls", new List<HullShopItem> { hull });
        Set(inventory, "_motors", new List<MotorShopItem> { motor });
        Set(inventory, "_propellers", new List<PropellerShopItem> { propeller });
        Set(inventory, "_batteries", new List<BatteryShopItem> { battery });
        Set(inventory, "_flags", new List<FlagShopItem> { flag });
        Set(inventory, "_gadgets", new List<GadgetShopItem> { Item<GadgetShopItem>("gadget") });
        Set(inventory, "_suits", new List<SuitShopItem> { Item<SuitShopItem>("suit") });
        Set(inventory, "_helmets", new List<HelmetShopItem> { Item<HelmetShopItem>("helmet") });
        Set(inventory, "_colors", new List<ColorShopItem> { color });
        // The saved boat names one item per category, and foil, not nofoil, is its foil.
        boat = new BoatData
        {
            Name = "Boat 1", Hull = "hull", HullFairing = "fairing", Material = "carbon", Foil = "foil", SolarPanel = "solar",
            Motor = "motor", Propeller = "propeller", Battery = "battery", Flag = "flag", Gadget = "gadget", Suit = "suit",
            Helmet = "helmet", Color = "red",
        };
        return inventory;
    }

    // The race boat prefab: physics parts, the shop builder and its preview.
    internal static GameObject NewBoat(ShopInventory inventory)
    {
        // The object stays inactive until every component and the builder's inventory are set, so
        // their activation code sees a complete boat.
        var go = new GameObject("Boat");
        go.SetActive(false);
        go.AddComponent<PhotonView>();
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<BoatConfiguration>();
        go.AddComponent<Battery>();
        go.AddComponent<BoatOwnerProperties>();
        var motorObject = new GameObject("Motor");
        motorObject.transform.SetParent(go.transform);
        var boat = go.AddComponent<Boat>();
        Set(boat, "_motor", motorObject.AddComponent<Motor>());
        // The floating and foil points start at height 0. The builder is expected to move them to
        // the hull's Corners(0) and Corners(-0.6).
        Set(go.AddComponent<Floater>(), "_floatingPoints", BoatPhysicsTests.Points(go, "Float", 0));
        Set(go.AddComponent<Foils>(), "_foils", BoatPhysicsTests.Points(go, "Foil", 0));
        go.AddComponent<ShopPreview>();
        var builder = go.AddComponent<ShopBoatBuilder>();
        Set(builder, "_inventory", inventory);
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void RaceBoatIsBuiltFromItsOwnersShopBoat()
    {
        var inventory = Inventory(out BoatData data);
        var go = NewBoat(inventory);
        var owner = new MockPlayer("id", "Ann", 0, 0);
        owner.SetBoatData(data);
        // The assertions follow with no step or build call in between, so the boat is expected to
        // be built during InitializeLocal.
        go.GetComponent<BoatOwnerProperties>().InitializeLocal(owner);

        var config = go.GetComponent<BoatConfiguration>();
        // Hull 100 × 0.5 for carbon gives 50, plus motor 10, battery 5, solar 3 and foil 20, for
        // 88. The rigidbody is expected to weigh 70 more, so 158.
        Assert.Equal(100 * 0.5f + 10 + 5 + 3 + 20, config.Mass);
        Assert.Equal(config.Mass + 70, go.GetComponent<Rigidbody>().mass);
        // Hull drag (2, 3, 4) multiplied per axis by the fairing's (1, 1, 0.5) gives (2, 3, 2).
        Assert.Equal(new Vector3(2, 3, 2), config.LinearDragMultiplierOfHull);
        Assert.True(config.HasFoils);
        Assert.Equal(400, config.MaximumIncomingPower);
        Assert.Equal(0.7f, config.PropulsiveEfficiency);
        Assert.Equal(5000, go.GetComponent<Battery>().RemainingCapacity);
        // Index 3 is the last corner from Corners, so the foils sit at y -0.6 and the floaters at
        // y 0.
        Assert.Equal(new Vector3(1, -0.6f, 2), go.GetComponent<Foils>().FoilPoints[3].transform.localPosition);
        Assert.Equal(new Vector3(1, 0, 2), go.GetComponent<Floater>().FloatingPoints[3].transform.localPosition);
        Assert.Equal(new Vector3(0, -0.3f, -2.2f), go.GetComponent<Boat>().Motor.transform.localPosition);

        var hull = go.transform.Find("hull");
        Assert.True(hull.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0.2f, 0), hull.localPosition);
        // Compared within 1e-5 because -0.3 + 0.2 is not exact in float arithmetic.
        Assert.True((new Vector3(0, -0.1f, -2) - go.transform.Find("propeller").localPosition).magnitude < 1e-5f);
        Assert.True(go.transform.Find("foil").gameObject.activeSelf);
        Assert.Equal(Color.red, hull.GetComponent<Paintable>().Material.color);
        // Assert.Same demands the flag icon's own texture instance on the sticker's material, not
        // merely an equal texture.
        Assert.Same(inventory.GetFlagByName("flag").Icon.texture, hull.GetComponentInChildren<Sticker>().GetComponent<MeshRenderer>().material.mainTexture);
    }

    [Fact]
    public void ShopSavesTheConfirmedItemAndANewBoatOfTheSameHull()
    {
        // OpenShop saves Boat 1 and selects index 1. After one step the ready button is expected
        // to be shown and the map button hidden.
        var manager = ShopPanelTests.OpenShop(out ShopInventory inventory, out ShopBoatBuilder builder);
        var saves = SaveManager.Instance;
        Host.Step(1);
        Assert.True(Get<UnityEngine.UI.Button>(manager, "_readyButton").gameObject.activeSelf);
        Assert.False(Get<UnityEngine.UI.Button>(manager, "_mapButton").gameObject.activeSelf);

        manager.SelectBoat(saves.SelectedBoat);
        var noFoil = inventory.GetHullByName("hull").GetFoilByName("nofoil");
        // The preview is updated before the item is confirmed. Afterwards the configuration, the
        // Foils component and the foil visual all report no foils, and the saved data string
        // contains "Foil":"nofoil".
        builder.UpdateSingleItem(noFoil);
        manager.ConfirmItem(ShopItemCategory.Foil, noFoil);
        Assert.False(builder.GetComponent<BoatConfiguration>().HasFoils);
        Assert.False(builder.GetComponent<Foils>().enabled);
        Assert.False(builder.transform.Find("foil").gameObject.activeSelf);
        Assert.Contains("\"Foil\":\"nofoil\"", PlayerPrefs.GetString(SaveManager.SAVE_DATA_KEY));

        // The new boat is expected to be named Boat 3 and selected at index 2. It keeps the hull,
        // but its Foil is foil rather than the confirmed nofoil.
        var copy = manager.CreateNewBoat();
        Assert.Equal("Boat 3", copy.Name);
        Assert.Equal("foil", copy.Foil);
        Assert.Equal(2, saves.SelectedBoatIndex);
        Assert.Same(inventory.GetHullByName("hull"), manager.ConfirmedItems[ShopItemCategory.Hull]);

        // Hiding the preview deactivates the builder's object and resets the configuration mass to
        // 0.
        manager.HidePreview();
        Assert.False(builder.gameObject.activeSelf);
        Assert.Equal(0, builder.GetComponent<BoatConfiguration>().Mass);
    }
}
