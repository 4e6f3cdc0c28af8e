using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldPartsTests : GameTest
{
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
    public void TheRoomsPoolDealsThreeDifferentPartsPerCategoryKeepingTheAlwaysIncludedOnes()
    {
        PropertyPoolHolder holder = ScriptableObject.CreateInstance<PropertyPoolHolder>();
        PropertyPool random = Pool(6, (part, i) => { part.AlwaysInclude = i == 4; part.ChoosingWeight = i == 5 ? 0 : 1; });
        Set(holder, "_pools", new[] { Pool(3), random });
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("race", new RoomOptions { CustomRoomProperties = new Hashtable { { "Pool", 1 } } });
        Host.Step(1);

        for (int deal = 0; deal < 20; deal++)
        {
            int[][] indices = holder.GetRandomIndices();
            Assert.Equal(7, indices.Length);
            foreach (int[] category in indices)
            {
                Assert.True(category.Length == 3 && category[0] < category[1] && category[1] < category[2]);
                Assert.Contains(4, category);
                Assert.DoesNotContain(5, category);
            }
            Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> parts = holder.GetAvailableProperties(indices);
            Assert.Same(random.MotorProperties[indices[4][1]], parts[BuildingManager.PartCategory.Motorization][1]);
            Assert.Same(random.BatteryProperties[indices[6][2]], parts[BuildingManager.PartCategory.BatteryPack][2]);
        }
        Assert.Equal(6, holder.GetHighestTierOfCategory(BuildingManager.PartCategory.Foil));
        Assert.Same(random.HullProperties[2], holder.GetDefaultProperties()[BuildingManager.PartCategory.Hull][2]);
        Assert.Null(holder.GetAvailableProperties(new int[3][]));
        Assert.Contains(Host.LogLines, l => l.StartsWith("[Error] PropertyPool/GetAvailableProperties"));

        PropertyPoolHolder.SetPool(PropertyPoolHolder.PoolType.Default);
        Host.Step(1);
        Assert.Equal(3, holder.GetHighestTierOfCategory(BuildingManager.PartCategory.Foil));
    }

    [Fact]
    public void OutsideARoomTheDefaultPoolIsUsed()
    {
        PropertyPoolHolder holder = ScriptableObject.CreateInstance<PropertyPoolHolder>();
        PropertyPool standard = Pool(3);
        Set(holder, "_pools", new[] { standard, Pool(6) });

        Assert.Same(standard.PropellerProperties[0], holder.GetDefaultProperties()[BuildingManager.PartCategory.Propeller][0]);
        Assert.Equal(new[] { 0, 1, 2 }, holder.GetRandomIndices()[0]);
    }

    [Fact]
    public void EachPartListsItsPropertiesForDisplay()
    {
        HullPropertiesSO hull = ScriptableObject.CreateInstance<HullPropertiesSO>();
        hull.Mass = 120;
        hull.LinearDragMultiplier = new Vector3(1, 1, 0.5f);
        hull.MaxIncomingPower = 1500;
        hull.SupportsFoils = false;
        MotorPropertiesSO motor = ScriptableObject.CreateInstance<MotorPropertiesSO>();
        PropellerPropertiesSO propeller = ScriptableObject.CreateInstance<PropellerPropertiesSO>();
        propeller.PropulsiveEfficiency = 0.75f;
        RuddarPropertiesSO rudder = ScriptableObject.CreateInstance<RuddarPropertiesSO>();

        Assert.Equal(new[] { "Mass: 120kg", $"Resistance coefficient: {0.5f}", $"Installed solar panel performance: {1.5f}kW", "Supports foils: NO" },
            Array.ConvertAll(hull.GetProperties(), p => p.ToString()));
        Assert.Equal(new[] { "Nominal voltage: 48V", "Maximum current demand: 140A", "Maximum thrust: 1000N", "Mass: 2kg" },
            Array.ConvertAll(motor.GetProperties(), p => p.ToString()));
        Assert.Equal("Propulsive efficiency: 75%", propeller.GetProperties()[0].ToString());
        Assert.Equal("Max ruddar angle: 45°", rudder.GetProperties()[0].ToString());
    }

    [Fact]
    public void CampaignRoomsSpawnTheNewPlayerBoatAndOthersTheLegacyOne()
    {
        SpawnData data = ScriptableObject.CreateInstance<SpawnData>();
        data.legacyPlayerPrefab = Host.CreatePrefab("Legacy player");
        data.playerPrefab = Host.CreatePrefab("Player");
        data.botPrefab = Host.CreatePrefab("Bot");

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
    public void ASpectatorWarpsByTheOffsetBetweenParallelCoursesOnlyToCoursesThatExist()
    {
        SpectatorWarpHelper helper = new GameObject("Warp").AddComponent<SpectatorWarpHelper>();
        Set(helper, "_courseOffset", new Vector3(100, 0, 0));
        helper.SetCourseCount(3);

        Assert.True(helper.TryGetNewPosition(new Vector3(5, 1, 0), 2, 0, out Vector3 target));
        Assert.Equal(new Vector3(-195, 1, 0), target);
        Assert.False(helper.TryGetNewPosition(Vector3.zero, 0, 3, out _));
        Assert.Equal(3, helper.GetCourseCount());
    }

    [Fact]
    public void TheCourseStartsWithItsPrimaryScenery()
    {
        GameObject go = new GameObject("Course");
        go.SetActive(false);
        SecondaryCourseHelper helper = go.AddComponent<SecondaryCourseHelper>();
        GameObject primary = new GameObject("Primary buoys"), secondary = new GameObject("Secondary buoys");
        primary.SetActive(false);
        Set(helper, "_primaryObjects", new List<GameObject> { primary });
        Set(helper, "_secondaryObjects", new List<GameObject> { secondary });
        go.SetActive(true);
        Host.Step(1);

        Assert.True(primary.activeSelf);
        Assert.False(secondary.activeSelf);
        helper.SetSecondaryStates();
        Assert.False(primary.activeSelf);
        Assert.True(secondary.activeSelf);
    }

    [Fact]
    public void TheFlagStickerShowsTheLocalPlayersFlag()
    {
        FlagShopItem finland = Make.Flag("Finland");
        PhotonNetwork.LocalPlayer.SetFlag(1);
        GameObject go = new GameObject("Sticker");
        go.SetActive(false);
        Set(go.AddComponent<StickerSprite>(), "_inventory", Make.Inventory(Make.Flag("Estonia"), finland));
        go.SetActive(true);

        Host.Step(1);

        Assert.Same(finland.Icon, go.GetComponent<Image>().sprite);
    }
}
