/*
 * Tests assets and components of the boat world. The two helpers build part pools in which each of
 * the seven categories holds count parts with tiers 1 to count. The tests check how the pool
 * holder deals parts for a room, the property list of a hull, which prefab SpawnData picks for
 * each game mode, and the flag shown on a sticker.
 */
using System;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Part = BuildingManager.PartCategory;

public class WorldPartsTests : InterfaceTest
{
    /// <summary>
    /// Part i gets tier i + 1, so with count 6 the tiers run from 1 to 6; fill can change each part
    /// after that.
    /// </summary>
    private static T[] Parts<T>(int count, Action<T, int> fill = null) where T : BoatPropertiesSO
    {
        T[] parts = new T[count];
        for (int i = 0; i < count; i++)
        {
            parts[i] = ScriptableObject.CreateInstance<T>();
            parts[i].Tier = i + 1;
            fill?.Invoke(parts[i], i);
        }
        return parts;
    }

    /// <summary>
    /// The same fill runs on every category, so rules set by index (always included, weight) apply
    /// in all seven.
    /// </summary>
    private static PropertyPool Pool(int count, Action<BoatPropertiesSO, int> fill = null)
    {
        PropertyPool pool = ScriptableObject.CreateInstance<PropertyPool>();
        pool.HullProperties = Parts<HullPropertiesSO>(count, fill);
        pool.HullFairingProperties = Parts<HullFairingPropertiesSO>(count, fill);
        pool.HullMaterialProperties = Parts<HullMaterialPropertiesSO>(count, fill);
        pool.FoilProperties = Parts<FoilPropertiesSO>(count, fill);
        pool.MotorProperties = Parts<MotorPropertiesSO>(count, fill);
        pool.PropellerProperties = Parts<PropellerPropertiesSO>(count, fill);
        pool.BatteryProperties = Parts<BatteryPropertiesSO>(count, fill);
        return pool;
    }

    [Fact]
    public void RoomPoolDealsThreePartsEach()
    {
        PropertyPoolHolder holder = ScriptableObject.CreateInstance<PropertyPoolHolder>();
        // In each category, part 4 is always dealt and part 5 has weight 0, so it never is.
        PropertyPool random = Pool(6, (part, i) => { part.AlwaysInclude = i == 4; part.ChoosingWeight = i == 5 ? 0 : 1; });
        Set(holder, "_pools", new[] { Pool(3), random });
        // Before a room exists, the holder reports pool 0, whose highest tier is 3.
        Assert.Equal(3, holder.GetHighestTierOfCategory(Part.Foil));
        PhotonNetwork.OfflineMode = true;
        // The room property Pool 1 selects the six-part pool.
        PhotonNetwork.CreateRoom("race", new RoomOptions { CustomRoomProperties = new Hashtable { { "Pool", 1 } } });
        Host.Step(1);

        for (int deal = 0; deal < 20; deal++)
        {
            // Twenty deals exercise the random draw. Each deal has one index array per category,
            // in category order.
            int[][] indices = holder.GetRandomIndices();
            Assert.Equal(7, indices.Length);
            foreach (int[] category in indices)
            {
                // Each category gets exactly three distinct indices in ascending order, including
                // 4 and never 5.
                Assert.True(category.Length == 3 && category[0] < category[1] && category[1] < category[2]);
                Assert.Contains(4, category);
                Assert.DoesNotContain(5, category);
            }
            var parts = holder.GetAvailableProperties(indices);
            // Category 4 is motors and 6 is batteries; the parts come from the same positions in
            // the pool's arrays.
            Assert.Same(random.MotorProperties[indices[4][1]], parts[Part.Motorization][1]);
            Assert.Same(random.BatteryProperties[indices[6][2]], parts[Part.BatteryPack][2]);
        }
        Assert.Equal(6, holder.GetHighestTierOfCategory(Part.Foil));
        // Default properties are the full arrays, so hull index 2 is the pool's third hull.
        Assert.Same(random.HullProperties[2], holder.GetDefaultProperties()[Part.Hull][2]);
        // Three index arrays instead of seven give null and log an error.
        Assert.Null(holder.GetAvailableProperties(new int[3][]));
        Assert.Contains(Host.LogLines, l => l.StartsWith("[Error] PropertyPool/GetAvailableProperties"));

        // Switching to the default pool returns the highest tier to pool 0's value of 3.
        PropertyPoolHolder.SetPool(PropertyPoolHolder.PoolType.Default);
        Host.Step(1);
        Assert.Equal(3, holder.GetHighestTierOfCategory(Part.Foil));
    }

    [Fact]
    public void PartsListTheirProperties()
    {
        HullPropertiesSO hull = ScriptableObject.CreateInstance<HullPropertiesSO>();
        hull.Mass = 120;
        hull.LinearDragMultiplier = new Vector3(1, 1, 0.5f);
        hull.MaxIncomingPower = 1500;
        hull.SupportsFoils = false;

        // The z drag 0.5 is listed as the resistance coefficient, and 1500 becomes 1.5 kW. The
        // numbers are formatted with interpolation, so the expected text uses the current
        // culture's decimal separator.
        Assert.Equal(new[] { "Mass: 120kg", $"Resistance coefficient: {0.5f}", $"Installed solar panel performance: {1.5f}kW", "Supports foils: NO" },
            Array.ConvertAll(hull.GetProperties(), p => p.ToString()));
    }

    [Fact]
    public void CampaignSpawnsNewPlayerBoat()
    {
        SpawnData data = ScriptableObject.CreateInstance<SpawnData>();
        data.legacyPlayerPrefab = Host.CreatePrefab("Legacy player");
        data.playerPrefab = Host.CreatePrefab("Player");
        data.botPrefab = Host.CreatePrefab("Bot");

        // Outside a room and in multiplayer mode the legacy prefab is used; only campaign mode
        // switches to the new player prefab.
        Assert.Same(data.legacyPlayerPrefab, data.GetPlayerPrefab());
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("race", new RoomOptions { CustomRoomProperties = new Hashtable { { RoomPropertiesUtility.GAME_MODE_KEY, RoomPropertiesUtility.MULTIPLAYER_MODE } } });
        Host.Step(1);
        Assert.Same(data.legacyPlayerPrefab, data.GetPlayerPrefab());
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { RoomPropertiesUtility.GAME_MODE_KEY, RoomPropertiesUtility.CAMPAIGN_MODE } });
        Host.Step(1);
        Assert.Same(data.playerPrefab, data.GetPlayerPrefab());
        Assert.Same(data.botPrefab, data.GetBotPrefab());
    }

    [Fact]
    public void StickerShowsLocalFlag()
    {
        FlagShopItem finland = Flag("Finland");
        // Flag 1 is Finland, the second item of the inventory given to the sticker.
        PhotonNetwork.LocalPlayer.SetFlag(1);
        GameObject go = new GameObject("Sticker");
        go.SetActive(false);
        Set(go.AddComponent<StickerSprite>(), "_inventory", Inventory(Flag("Estonia"), finland));
        // The inventory is set while the object is inactive, and the sprite is checked after one
        // step.
        go.SetActive(true);

        Host.Step(1);

        Assert.Same(finland.Icon, go.GetComponent<Image>().sprite);
    }
}
