/*
 * Checks how shop items describe themselves against another item and how ShopPreview puts chosen
 * items on a boat. Item makes an item whose display name is its id. A description is split into
 * lines: the first line is the item's own description text, and each later line holds one
 * property. A changed value is shown as the old value, then ►, then the new value inside a green
 * colour tag.
 */
using UnityEngine;
using Xunit;

public class ShopItemTests : GameTest
{
    private static T Item<T>(string id, string description = "") where T : ShopItem
    {
        T item = ScriptableObject.CreateInstance<T>();
        item.UniqueId = id;
        item.DisplayName = id;
        item.Description = description;
        return item;
    }

    [Fact]
    public void ABatteryDescribesItsCapacityCurrentAndOverchargesAgainstTheConfirmedOne()
    {
        BatteryShopItem small = Item<BatteryShopItem>("battery_s", "Small pack");
        // Capacities of 3.6e6 and 7.2e6 appear as 1 and 2 kWh, since 3.6e6 divided by 3.6e6 gives
        // 1.
        small.NominalCapacity = 3.6e6f;
        small.MaximumCurrent = 100;
        BatteryShopItem large = Item<BatteryShopItem>("battery_l", "Large pack");
        large.NominalCapacity = 7.2e6f;
        large.MaximumCurrent = 100;

        // Comparing large against small shows the capacity change and the overcharge count going
        // from 1 to 3, while the equal current is shown once with no arrow.
        string[] lines = large.GetDescriptionComparedTo(small).TrimEnd().Split('\n');

        Assert.Equal("Large pack", lines[0].TrimEnd());
        Assert.Equal("Nominal capacity: 1 <color=#005500>► 2kWh</color>", lines[1].TrimEnd());
        Assert.Equal("Maximum current: 100A", lines[2].TrimEnd());
        Assert.Equal("Maximum number of overcharge: 1 <color=#005500>► 3</color>", lines[3].TrimEnd());
        Assert.Equal("Can be used on: All hulls", lines[4].TrimEnd());
    }

    [Fact]
    public void HullSpecificItemsNameTheConfirmedHullAndLowerIsBetter()
    {
        ShopManager shop = new GameObject("Shop manager").AddComponent<ShopManager>();
        // The confirmed hull's display name is what the "Can be used on" line shows for foils.
        shop.ConfirmedItems[ShopItemCategory.Hull] = Item<HullShopItem>("Catamaran");
        FoilShopItem light = Item<FoilShopItem>("foil_light");
        light.Mass = 10;
        FoilShopItem heavy = Item<FoilShopItem>("foil_heavy");
        heavy.Mass = 30;
        FairingShopItem fairing = Item<FairingShopItem>("fairing_1");
        fairing.LinearDragMultiplier = new Vector3(1, 1, 0.8f);

        // A lower mass counts as better, so 30 ► 10kg gets the green tag. The fairing's z
        // multiplier of 0.8 reads as a 20% cut, since 1 - 0.8 = 0.2.
        string[] lines = light.GetDescriptionComparedTo(heavy).TrimEnd().Split('\n');

        Assert.Equal("Mass: 30 <color=#005500>► 10kg</color>", lines[1].TrimEnd());
        Assert.Equal("Foil Resistance: 1", lines[2].TrimEnd());
        Assert.Equal("Can be used on: Catamaran", lines[3].TrimEnd());
        Assert.Equal("Reduces the hull resistance by: 20%", fairing.GetProperties()[0].ToString());
    }

    private static T Painted<T>(GameObject boat, string name) where T : MonoBehaviour
    {
        // The part stays inactive until its MeshRenderer and material exist, so T's start-up code
        // finds them.
        GameObject part = new GameObject(name);
        part.SetActive(false);
        part.transform.SetParent(boat.transform);
        part.AddComponent<MeshRenderer>().material = new Material((Shader)null);
        T component = part.AddComponent<T>();
        part.SetActive(true);
        return component;
    }

    [Fact]
    public void PreviewShowsTheChosenFoilFlagAndColourOnTheBoat()
    {
        GameObject boat = new GameObject("Preview");
        ShopPreview preview = boat.AddComponent<ShopPreview>();
        Paintable paint = Painted<Paintable>(boat, "Hull");
        Sticker sticker = Painted<Sticker>(boat, "Flag");
        MinimapFlagVisualizer minimapFlag = Painted<MinimapFlagVisualizer>(boat, "Minimap icon");

        HullShopItem hullItem = Item<HullShopItem>("hull");
        // The hull offset (0, 1, 0) plus the foil offset (0, 0, 2) gives the shown foil's local
        // position of (0, 1, 2).
        hullItem.HullOffset = new Vector3(0, 1, 0);
        hullItem.FoilOffset = new Vector3(0, 0, 2);
        preview.SelectedItems[ShopItemCategory.Hull] = hullItem;
        FoilShopItem foilA = Item<FoilShopItem>("foil_a");
        foilA.Visual = StandIn.Host.CreatePrefab("Foil A");
        FoilShopItem foilB = Item<FoilShopItem>("foil_b");
        foilB.Visual = StandIn.Host.CreatePrefab("Foil B");
        FlagShopItem flag = Item<FlagShopItem>("flag_nl");
        Texture2D texture = new Texture2D(8, 4);
        flag.Icon = Sprite.Create(texture, new Rect(0, 0, 8, 4), Vector2.zero);
        ColorShopItem red = Item<ColorShopItem>("red");
        red.MaterialColor = Color.red;

        // Both foils end up as children named by item id, and only the one shown last stays
        // active.
        preview.ShowItem(foilA);
        preview.ShowItem(foilB);
        // The flag sprite's texture goes onto both the sticker's and the minimap icon's materials,
        // and the colour goes onto the Paintable's material.
        preview.ShowItem(flag);
        preview.ShowItem(red);

        Assert.False(boat.transform.Find("foil_a").gameObject.activeSelf);
        Transform shown = boat.transform.Find("foil_b");
        Assert.True(shown.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 1, 2), shown.localPosition);
        Assert.Same(texture, sticker.GetComponent<MeshRenderer>().material.mainTexture);
        Assert.Same(texture, minimapFlag.GetComponent<MeshRenderer>().material.mainTexture);
        Assert.Equal(Color.red, paint.Material.color);
    }
}
