/*
 * Checks two boat builders: the networked race boat, which builds itself from the owner's player
 * properties and the room's RandomItems, and the legacy boat, whose parts are the active children
 * of slot groups. The race test spawns the same registered prefab twice through
 * PhotonNetwork.Instantiate. Between the spawns it changes the local player's Hull and the room's
 * properties, then reads the logged errors and the resulting configuration. The legacy test builds
 * the boat inactive so its builder wakes with every option in place. It then switches options and
 * drives the building scene's hull and foil menus against that boat.
 */
using System.Linq;
using Photon.Pun;
using StandIn;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class BoatBuilderTests : BuildSceneTest
{
    [Fact]
    public void RaceBoatTakesItsOwnersPartsFromTheRoomsDrawOrFallsBackToTheDefaults()
    {
        // The room starts with no custom properties, so the first spawn has nothing to read from
        // the room; the "Can not read values from room" error checked after it comes from this.
        OfflineRoom(new Hashtable());
        // Kept in a local so the mass and colour asserts can read the same hull objects the pool
        // holds.
        var hulls = Hulls();
        var go = Host.CreatePrefab("RaceBoat");
        go.AddComponent<PhotonView>();
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<Battery>();
        go.AddComponent<BoatOwnerProperties>();
        var motor = new GameObject("Motor");
        motor.transform.SetParent(go.transform);
        // The motor sits on a child object, and Boat is given that child's Motor.
        Set(go.AddComponent<Boat>(), "_motor", motor.AddComponent<Motor>());
        // Floater and Foils each get four points at height 0 around the boat's origin.
        Set(go.AddComponent<Floater>(), "_floatingPoints", BoatPhysicsTests.Points(go, "Point", 0));
        Set(go.AddComponent<Foils>(), "_foils", BoatPhysicsTests.Points(go, "Point", 0));
        // The builder gets both flags switched on and a pool built from the same hulls array.
        Set(Set(Set(go.AddComponent<BoatBuilderSO>(), "_ReadFromPlayer", true), "_ApplyOnAwake", true), "_propertyPool", Pool(hulls));
        Host.AddPhotonPrefab(go);
        // Sets the local player's Hull and Color, instantiates the boat, ties it to the local
        // player's UserID and runs one frame so the builder's result exists before the asserts.
        GameObject Spawn(int hull)
        {
            PlayerUtility.GetLocalPlayer().SetCustomProperties(new Hashtable { { "Hull", hull }, { "Color", 2 } });
            var boat = PhotonNetwork.Instantiate("RaceBoat", Vector3.zero, Quaternion.identity, 0);
            boat.GetComponent<BoatOwnerProperties>().Initialize(PlayerUtility.GetLocalPlayer().UserID);
            Host.Step(1);
            return boat;
        }

        var boat = Spawn(1);
        Assert.Contains("[Error] Can not read values from room", Host.LogLines);
        // 1000 equals hull 1's MaxIncomingPower (1000 × index 1 in Hulls), and foil a1 is the
        // first foil visual of hull 1.
        Assert.Equal(1000, boat.GetComponent<BoatConfiguration>().MaximumIncomingPower);
        Assert.True(boat.GetComponent<Foils>().enabled);
        Assert.NotNull(boat.transform.Find("foil a1(Clone)"));

        // Enumerable.Repeat yields seven references to one array {2, 1, 0}; with Hull 9 out of
        // range the builder logs an invalid part index, and the asserts that follow show hull 2's
        // parts.
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "RandomItems", Enumerable.Repeat(new[] { 2, 1, 0 }, 7).ToArray() } });
        boat = Spawn(9);
        var config = boat.GetComponent<BoatConfiguration>();
        Assert.Contains("[Error] BoatBuilderSO/GetPropertiesFromPlayer: Invalid part index for Hull", Host.LogLines);
        // 2000 is hull 2's MaxIncomingPower, 1000 × 2.
        Assert.Equal(2000, config.MaximumIncomingPower);
        Assert.False(config.HasFoils);
        Assert.False(boat.GetComponent<Foils>().enabled);
        // foil c2 is the third foil visual of hull 2, shown although HasFoils is false and Foils
        // is disabled.
        Assert.NotNull(boat.transform.Find("foil c2(Clone)"));
        Assert.Equal(hulls[2].Mass + 2 + 2 + 70, boat.GetComponent<Rigidbody>().mass);
        // Color 2 picks Options[2] of the shared ColorCollection, which is blue.
        Assert.Equal(Color.blue, boat.transform.Find("hull2(Clone)").GetComponent<Paintable>().Material.color);
    }

    // The legacy boat holds every option of a slot as a child object, one active per slot.
    private static T Option<T>(GameObject boat, string slot, bool active) where T : BoatProperty
    {
        // A later call for the same slot finds the existing group, so every Foils option below
        // ends up under one "Foils" object.
        var group = boat.transform.Find(slot) ?? new GameObject(slot).transform;
        group.SetParent(boat.transform);
        var option = new GameObject(typeof(T).Name);
        option.transform.SetParent(group);
        option.SetActive(active);
        return option.AddComponent<T>();
    }

    /// <summary>
    /// Fills every reference the hull option carries with itself or throwaway objects: three foil
    /// visuals, the last named "No foil", and no foil points.
    /// </summary>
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
        // The boat stays inactive until every option and the builder are added, so the builder
        // first sees the finished set of children.
        var boat = new GameObject("Boat");
        boat.SetActive(false);
        boat.AddComponent<Rigidbody>();
        var foils = boat.AddComponent<Foils>();
        var hull = LegacyHull(boat, true, 100);
        var light = LegacyHull(boat, false, 50);
        Option<HullFaringProperties>(boat, "Fairings", true);
        Option<HullMaterialProperties>(boat, "Materials", true).MassMultiplier = 0.8f;
        Option<FoilProperties>(boat, "Foils", false);
        // Three Foils options with only the tier-2 one active; the disabled-foil option is tier 3.
        var foil = Set(Option<FoilProperties>(boat, "Foils", true), "Tier", 2);
        var noFoil = Set(Option<FoilDisabledProperties>(boat, "Foils", false), "Tier", 3);
        Option<MotorProperties>(boat, "Motors", true).gameObject.AddComponent<RuddarProperties>();
        Option<PropellerProperties>(boat, "Propellers", true);
        Option<BatteryProperties>(boat, "Batteries", true);
        var builder = Set(boat.AddComponent<BoatBuilder>(), "_ApplyOnAwake", true);
        boat.SetActive(true);

        var config = boat.GetComponent<BoatConfiguration>();
        // 100 × 0.8 = 80 from the active hull and material multiplier, plus 24 more: 104.
        Assert.Equal(100 * 0.8f + 2 + 2 + 20, config.Mass);
        Assert.True(config.HasFoils);
        // Tier 2 shows the second of the hull's three foil visuals and hides the others.
        Assert.Equal(new[] { false, true, false }, hull.FoilVisuals.Select(v => v.activeSelf));
        // All three options under Foils count, the inactive ones too.
        Assert.Equal(3, builder.GetPropertiesOfCategory(BuildingManager.PartCategory.Foil).Length);

        // The light hull and the no-foil option are activated beside the options already active;
        // the asserts after UpdateConfiguration show the older choices switched off.
        light.gameObject.SetActive(true);
        noFoil.gameObject.SetActive(true);
        builder.UpdateConfiguration();
        Assert.False(hull.gameObject.activeSelf);
        Assert.False(foil.gameObject.activeSelf);
        // 50 × 0.8 + 4 = 44, without the 20 the first configuration had.
        Assert.Equal(50 * 0.8f + 2 + 2, config.Mass);
        Assert.False(config.HasFoils);
        Assert.False(foils.enabled);

        // The building scene's hull and foil menus on this boat.
        OfflineRoom(new Hashtable { { "BuildTime", 60 } });
        // OpenBuildScene is used here for the BuildPlayer prefab it registers; a separate
        // BuildingManager is then set up around this boat's builder.
        var prefab = Get<GameObject>(OpenBuildScene(Pool()), "_buildPlayerPrefab");
        var go = new GameObject("Legacy manager");
        go.SetActive(false);
        Set(Set(go.AddComponent<BuildingManager>(), "_boat", builder), "_buildPlayerPrefab", prefab);
        Set(Set(Set(go.GetComponent<BuildingManager>(), "_playerMenu", new GameObject()), "_spectatorMenu", new GameObject()), "_budgetDisplay", Make<TMPro.TextMeshProUGUI>("Budget"));
        go.SetActive(true);
        // Each menu is created inactive with its PartSelector's category set, so the menus can be
        // linked to each other before either wakes.
        T Menu<T>(BuildingManager.PartCategory category) where T : Component
        {
            var menu = new GameObject(category + " menu");
            menu.SetActive(false);
            Set(menu.AddComponent<PartSelector>(), "_category", category);
            return menu.AddComponent<T>();
        }
        var foilMenu = Menu<FoilSelector>(BuildingManager.PartCategory.Foil);
        var hullMenu = Menu<HullSelector>(BuildingManager.PartCategory.Hull);
        var colors = new GameObject("Colors");
        colors.SetActive(false);
        Set(foilMenu, "_hullSelector", hullMenu.GetComponent<PartSelector>());
        // The colour selector previews this same boat.
        Set(Set(hullMenu, "_foilSelector", foilMenu), "_colorSelector", Set(colors.AddComponent<ColorSelector>(), "_preview", boat));
        Set(hullMenu, "_foilsButton", Make<UnityEngine.UI.Button>("Foils"));
        foilMenu.gameObject.SetActive(true);
        hullMenu.gameObject.SetActive(true);

        // A foil previewed on the light hull goes with it when the other hull is previewed.
        foilMenu.SetSelectedTier(1);
        // The light hull is now the active hull, so tier 1 shows its second foil visual.
        Assert.True(light.FoilVisuals[1].activeSelf);
        hullMenu.SetSelectedTier(0);
        Assert.False(light.FoilVisuals[1].activeSelf);
        Assert.True(hull.FoilVisuals[2].activeSelf);
        // CancelSelection ends the hull preview and hides the first hull's "No foil" visual again.
        hullMenu.CancelSelection();
        Assert.False(hull.FoilVisuals[2].activeSelf);
    }
}
