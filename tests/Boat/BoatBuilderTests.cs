using System.Linq;
using Photon.Pun;
using StandIn;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class BoatBuilderTests : BuildSceneTest
{
    private static FloatingPoint[] Points(GameObject boat) => Enumerable.Range(0, 4).Select(_ =>
    {
        var point = new GameObject("Point");
        point.transform.SetParent(boat.transform);
        return point.AddComponent<FloatingPoint>();
    }).ToArray();

    // The race boat prefab of the build-scene game: it waits for its owner to read the parts.
    private static void RaceBoatPrefab(PropertyPoolHolder pool)
    {
        var go = Host.CreatePrefab("RaceBoat");
        go.AddComponent<PhotonView>();
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<Battery>();
        go.AddComponent<BoatOwnerProperties>();
        var motor = new GameObject("Motor");
        motor.transform.SetParent(go.transform);
        Set(go.AddComponent<Boat>(), "_motor", motor.AddComponent<Motor>());
        Set(go.AddComponent<Floater>(), "_floatingPoints", Points(go));
        Set(go.AddComponent<Foils>(), "_foils", Points(go));
        var builder = go.AddComponent<BoatBuilderSO>();
        Set(builder, "_ReadFromPlayer", true);
        Set(builder, "_ApplyOnAwake", true);
        Set(builder, "_propertyPool", pool);
        Host.AddPhotonPrefab(go);
    }

    private static GameObject Spawn()
    {
        var boat = PhotonNetwork.Instantiate("RaceBoat", Vector3.zero, Quaternion.identity, 0);
        boat.GetComponent<BoatOwnerProperties>().Initialize(PlayerUtility.GetLocalPlayer().UserID);
        Host.Step(1);
        return boat;
    }

    [Fact]
    public void RaceBoatTakesItsOwnersPartsFromTheRoomsDrawOrFallsBackToTheDefaults()
    {
        OfflineRoom(new Hashtable());
        var hulls = Hulls();
        var pool = Pool(hulls, Propellers());
        RaceBoatPrefab(pool);
        var parts = new Hashtable { { "Hull", 1 }, { "HullFaring", 0 }, { "HullMaterial", 0 }, { "Foil", 0 }, { "Motorization", 0 }, { "Propeller", 0 }, { "BatteryPack", 2 }, { "Color", 2 } };
        PlayerUtility.GetLocalPlayer().SetCustomProperties(parts);

        var boat = Spawn();
        Assert.Contains("[Error] Can not read values from room", Host.LogLines);
        Assert.Equal(1000, boat.GetComponent<BoatConfiguration>().MaximumIncomingPower);
        Assert.True(boat.GetComponent<Foils>().enabled);
        Assert.NotNull(boat.transform.Find("foil a1(Clone)"));

        var drawn = Enumerable.Repeat(new[] { 2, 1, 0 }, 7).ToArray();
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "RandomItems", drawn } });
        parts["Hull"] = 9;
        PlayerUtility.GetLocalPlayer().SetCustomProperties(parts);
        boat = Spawn();
        var config = boat.GetComponent<BoatConfiguration>();
        Assert.Contains("[Error] BoatBuilderSO/GetPropertiesFromPlayer: Invalid part index for Hull", Host.LogLines);
        Assert.Equal(2000, config.MaximumIncomingPower);
        Assert.False(config.HasFoils);
        Assert.False(boat.GetComponent<Foils>().enabled);
        Assert.NotNull(boat.transform.Find("foil c2(Clone)"));
        Assert.NotNull(boat.transform.Find("propeller2(Clone)"));
        Assert.Equal(hulls[2].Mass + 2 + 2 + 70, boat.GetComponent<Rigidbody>().mass);
        Assert.Equal(2000, boat.GetComponent<Battery>().RemainingCapacity);
        Assert.Equal(Color.blue, boat.transform.Find("hull2(Clone)").GetComponent<Paintable>().Material.color);
    }

    // One option of a slot (the legacy boat holds every option as a child object; one is active per slot).
    private static T Option<T>(GameObject boat, string slot, bool active) where T : BoatProperty
    {
        var group = boat.transform.Find(slot) ?? new GameObject(slot).transform;
        group.SetParent(boat.transform);
        var option = new GameObject(typeof(T).Name);
        option.transform.SetParent(group);
        option.SetActive(active);
        return option.AddComponent<T>();
    }

    private static HullProperties LegacyHull(GameObject boat, bool active, float mass)
    {
        var hull = Option<HullProperties>(boat, "Hulls", active);
        hull.Mass = mass;
        hull.PropellerPosition = hull.MotorForcePosition = hull.transform;
        hull.PropellerOptions = hull.MotorComponent = new GameObject("Anchor").transform;
        hull.FoilVisuals = new[] { new GameObject("Foil 1"), new GameObject("Foil 2"), new GameObject("No foil") };
        hull.FoilPoints = hull.FoilPointPositions = new Transform[0];
        return hull;
    }

    [Fact]
    public void LegacyBoatAppliesItsActiveChildPartsAndFollowsASwitchedOption()
    {
        var boat = new GameObject("Boat");
        boat.SetActive(false);
        boat.AddComponent<Rigidbody>();
        var foils = boat.AddComponent<Foils>();
        var hull = LegacyHull(boat, true, 100);
        var light = LegacyHull(boat, false, 50);
        Option<HullFaringProperties>(boat, "Fairings", true).LinearDragMultiplier = new Vector3(1, 1, 0.5f);
        Option<HullMaterialProperties>(boat, "Materials", true).MassMultiplier = 0.8f;
        Option<FoilProperties>(boat, "Foils", false);
        var foil = Option<FoilProperties>(boat, "Foils", true);
        foil.Tier = 2;
        var noFoil = Option<FoilDisabledProperties>(boat, "Foils", false);
        noFoil.Tier = 3;
        var motor = Option<MotorProperties>(boat, "Motors", true);
        motor.gameObject.AddComponent<RuddarProperties>().SteeringStrength = 12;
        Option<PropellerProperties>(boat, "Propellers", true).PropulsiveEfficiency = 0.6f;
        Option<BatteryProperties>(boat, "Batteries", true);
        var builder = boat.AddComponent<BoatBuilder>();
        Set(builder, "_ApplyOnAwake", true);
        boat.SetActive(true);

        var config = boat.GetComponent<BoatConfiguration>();
        Assert.Equal(100 * 0.8f + 2 + 2 + 20, config.Mass);
        Assert.Equal(new Vector3(1, 1, 0.5f), config.LinearDragMultiplierOfHull);
        Assert.Equal(12, config.SteeringStrength);
        Assert.Equal(0.6f, config.PropulsiveEfficiency);
        Assert.True(config.HasFoils);
        Assert.Equal(new[] { false, true, false }, hull.FoilVisuals.Select(v => v.activeSelf));
        Assert.Equal(3, builder.GetPropertiesOfCategory(BuildingManager.PartCategory.Foil).Length);

        light.gameObject.SetActive(true);
        noFoil.gameObject.SetActive(true);
        builder.UpdateConfiguration();
        Assert.False(hull.gameObject.activeSelf);
        Assert.False(foil.gameObject.activeSelf);
        Assert.Equal(50 * 0.8f + 2 + 2, config.Mass);
        Assert.False(config.HasFoils);
        Assert.False(foils.enabled);
        Assert.Same(noFoil, builder.GetActivePropertyOfCategory(BuildingManager.PartCategory.Foil));
    }
}
