/*
 * Gives the build and shop tests shared fixtures: parts, pools, an offline room and the build
 * scene. Card and Sync keep the scene's InfoCard and PlayerSynchronizer for the tests to inspect.
 * Parts and Hulls make ScriptableObject parts with fixed tiers and prices, and Pool gathers them
 * into a PropertyPoolHolder. OfflineRoom opens an offline Photon room; the tests here call it
 * before spawning or opening the scene. OpenBuildScene wires the manager while its object is
 * inactive.
 */
using System.Linq;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// The scene objects of the build and shop tests, as the scene files hold them.
public abstract class BuildSceneTest : GameTest
{
    /// <summary>
    /// Filled by OpenBuildScene.
    /// </summary>
    protected InfoCard Card;
    protected PlayerSynchronizer Sync;

    /// <summary>
    /// A new object of the given name holding just this one component.
    /// </summary>
    internal static T Make<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    // Three parts of a category: tiers 1..3, prices 300, 200, 100.
    protected static T[] Parts<T>(System.Action<T, int> setup = null) where T : BoatPropertiesSO
    {
        // i = 0 gives tier 1, price 300 and a name such as HullPropertiesSO0; setup runs last, so
        // it may override any of these.
        return Enumerable.Range(0, 3).Select(i =>
        {
            var part = ScriptableObject.CreateInstance<T>();
            part.Tier = i + 1;
            part.Price = 300 - 100 * i;
            part.name = typeof(T).Name + i;
            part._infoCardDetails = new InfoCardDetails { _name = part.name, _details = "" };
            setup?.Invoke(part, i);
            return part;
        }).ToArray();
    }

    // Hulls with a paintable visual, a foil visual per foil tier and four points; hull 0 takes no foils.
    protected static HullPropertiesSO[] Hulls()
    {
        // One colour collection shared by all three hulls: red, green, blue.
        var colors = ScriptableObject.CreateInstance<ColorCollection>();
        colors.Options = new[] { Color.red, Color.green, Color.blue };
        var corners = new[] { new Vector3(-1, 0, -2), new Vector3(1, 0, -2), new Vector3(-1, 0, 2), new Vector3(1, 0, 2) };
        return Parts<HullPropertiesSO>((h, i) =>
        {
            h.Visual = Host.CreatePrefab("hull" + i);
            h.Visual.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            Set(h.Visual.AddComponent<Paintable>(), "_colorOptions", colors);
            h.FoilVisuals = new[] { Host.CreatePrefab("foil a" + i), Host.CreatePrefab("foil b" + i), Host.CreatePrefab("foil c" + i) };
            // MaxIncomingPower comes out as 0, 1000 and 2000 for hulls 0, 1 and 2.
            h.SupportsFoils = i != 0;
            h.MaxIncomingPower = 1000 * i;
            // One corners array serves as both point sets of every hull.
            h.FloatingPoints = corners;
            h.FoilPoints = corners;
        });
    }

    protected static PropertyPoolHolder Pool(HullPropertiesSO[] hulls = null)
    {
        var pool = ScriptableObject.CreateInstance<PropertyPool>();
        // A passed-in array stays the pool's own, so callers can compare its parts with the built
        // boat.
        pool.HullProperties = hulls ?? Hulls();
        pool.HullFairingProperties = Parts<HullFairingPropertiesSO>();
        pool.HullMaterialProperties = Parts<HullMaterialPropertiesSO>();
        // Foil masses are 10, 10 and 0.
        pool.FoilProperties = Parts<FoilPropertiesSO>((f, i) => f.Mass = i == 2 ? 0 : 10);
        pool.MotorProperties = Parts<MotorPropertiesSO>();
        pool.PropellerProperties = Parts<PropellerPropertiesSO>((p, i) => p.Visual = Host.CreatePrefab("propeller" + i));
        pool.BatteryProperties = Parts<BatteryPropertiesSO>();
        // A holder with a single pool.
        return Set(ScriptableObject.CreateInstance<PropertyPoolHolder>(), "_pools", new[] { pool });
    }

    internal static void OfflineRoom(Hashtable properties)
    {
        // Offline mode is set before CreateRoom, and one frame is stepped before the local player
        // is used.
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("Offline", new Photon.Realtime.RoomOptions { CustomRoomProperties = properties });
        Host.Step(1);
        PhotonNetwork.LocalPlayer.SetToPlayer();
        // PlayerUtility exists only after the room, ready for GetLocalPlayer calls.
        Make<PlayerUtility>("Players");
    }

    // The build scene; setup sets the manager's other fields before it wakes.
    protected BuildingManagerSO OpenBuildScene(PropertyPoolHolder pool, System.Action<BuildingManagerSO> setup = null)
    {
        // Kept inactive until all its panels and texts are assigned.
        var card = new GameObject("InfoCard");
        card.SetActive(false);
        Card = card.AddComponent<InfoCard>();
        Set(Card, "_cardPanel", new GameObject("Card"));
        Set(Card, "_overviewPanel", new GameObject("Overview"));
        foreach (var field in new[] { "_itemNameText", "_descriptionText", "_detailsText" })
        {
            Set(Card, field, Make<TextMeshProUGUI>(field));
        }
        Set(Card, "_icon", Make<UnityEngine.UI.Image>("Icon"));
        card.SetActive(true);

        Sync = Make<PlayerSynchronizer>("Synchronizer");
        // Tagged Player and registered for PhotonNetwork; the legacy builder test reads this
        // prefab back from _buildPlayerPrefab.
        var prefab = Host.CreatePrefab("BuildPlayer");
        prefab.tag = "Player";
        prefab.AddComponent<PhotonView>();
        prefab.AddComponent<BuildPlayerManager>();
        Host.AddPhotonPrefab(prefab);

        var go = new GameObject("BuildingManager");
        go.SetActive(false);
        var manager = go.AddComponent<BuildingManagerSO>();
        Set(manager, "_budgetDisplay", Make<TextMeshProUGUI>("Budget"));
        Set(Set(manager, "_playerMenu", new GameObject("PlayerMenu")), "_spectatorMenu", new GameObject("SpectatorMenu"));
        Set(Set(manager, "_buildPlayerPrefab", prefab), "_propertyPool", pool);
        // setup runs while the manager's object is still inactive, before it wakes.
        setup?.Invoke(manager);
        go.SetActive(true);
        return manager;
    }
}
