using System.Linq;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class BuildSceneTests : GameTest
{
    private TMP_Text _budget;
    private InfoCard _card;

    private static T[] Parts<T>(params int[] prices) where T : BoatPropertiesSO
    {
        return prices.Select((price, i) =>
        {
            var part = ScriptableObject.CreateInstance<T>();
            part.Price = price;
            part.Tier = i + 1;
            part.name = typeof(T).Name + i;
            part._infoCardDetails = new InfoCardDetails { _name = part.name, _details = "" };
            return part;
        }).ToArray();
    }

    // The build scene offline: a local room, the player list, the info card and the budget shown by BuildingManagerSO.
    private BuildingManagerSO OpenBuildScene()
    {
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("Offline");
        Host.Step(1);
        new GameObject("Players").AddComponent<PlayerUtility>();

        var pool = ScriptableObject.CreateInstance<PropertyPool>();
        pool.HullProperties = Parts<HullPropertiesSO>(700, 200, 100);
        pool.HullFairingProperties = Parts<HullFairingPropertiesSO>(0, 0, 0);
        pool.HullMaterialProperties = Parts<HullMaterialPropertiesSO>(0, 0, 0);
        pool.FoilProperties = Parts<FoilPropertiesSO>(0, 0, 0);
        pool.MotorProperties = Parts<MotorPropertiesSO>(300, 200, 100);
        pool.PropellerProperties = Parts<PropellerPropertiesSO>(0, 0, 0);
        pool.BatteryProperties = Parts<BatteryPropertiesSO>(50, 50, 50);
        var holder = Set(ScriptableObject.CreateInstance<PropertyPoolHolder>(), "_pools", new[] { pool });

        var prefab = Host.CreatePrefab("BuildPlayer");
        prefab.tag = "Player";
        prefab.AddComponent<PhotonView>();
        Host.AddPhotonPrefab(prefab);

        var card = new GameObject("InfoCard");
        card.SetActive(false);
        _card = card.AddComponent<InfoCard>();
        Set(_card, "_cardPanel", new GameObject("Card"));
        Set(_card, "_overviewPanel", new GameObject("Overview"));
        foreach (var field in new[] { "_itemNameText", "_descriptionText", "_detailsText" })
        {
            Set(_card, field, new GameObject(field).AddComponent<TextMeshProUGUI>());
        }
        Set(_card, "_icon", new GameObject("Icon").AddComponent<UnityEngine.UI.Image>());
        card.SetActive(true);

        var go = new GameObject("BuildingManager");
        go.SetActive(false);
        var manager = go.AddComponent<BuildingManagerSO>();
        _budget = new GameObject("Budget").AddComponent<TextMeshProUGUI>();
        Set(manager, "_budgetDisplay", _budget);
        Set(manager, "_playerMenu", new GameObject("PlayerMenu"));
        Set(manager, "_spectatorMenu", new GameObject("SpectatorMenu"));
        Set(manager, "_buildPlayerPrefab", prefab);
        Set(manager, "_propertyPool", holder);
        PhotonNetwork.CurrentRoom.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "BuildTime", 120 } });
        go.SetActive(true);
        Host.Step(1);
        return manager;
    }

    [Fact]
    public void BuildSceneOfflineDrawsThePartsAndPublishesTheLastOfEach()
    {
        var manager = OpenBuildScene();
        var drawn = (int[][])PhotonNetwork.CurrentRoom.CustomProperties["RandomItems"];
        Assert.Equal(7, drawn.Length);
        Assert.All(drawn, indices => Assert.Equal(new[] { 0, 1, 2 }, indices));
        Assert.Equal(120, manager.BuildTime);
        Assert.Equal($"{1000 - 100 - 100 - 50}€", _budget.text);
        Assert.Equal(2, PlayerUtility.GetLocalPlayer().CustomProperties["Hull"]);
        Assert.Equal(2, PlayerUtility.GetLocalPlayer().CustomProperties["BatteryPack"]);
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Assert.True(Get<GameObject>(_card, "_overviewPanel").activeSelf);
    }

    [Fact]
    public void PartSelectorConfirmsWithinTheBudgetOnly()
    {
        var manager = OpenBuildScene();
        var hulls = new GameObject("Hulls");
        hulls.SetActive(false);
        var selector = hulls.AddComponent<PartSelectorSO>();
        Set(selector, "_category", BuildingManager.PartCategory.Hull);
        var motors = new GameObject("Motors");
        motors.SetActive(false);
        var motorSelector = motors.AddComponent<PartSelectorSO>();
        Set(motorSelector, "_category", BuildingManager.PartCategory.Motorization);
        hulls.SetActive(true);
        motors.SetActive(true);
        Assert.Equal(2, selector.ConfirmedTear);

        // The preview boat is not part of this test: ConfirmSelection works on the selected index.
        Set(selector, "<SelectedTear>k__BackingField", 1);
        selector.ConfirmSelection();
        Assert.Equal($"{1000 - 200 - 100 - 50}€", _budget.text);
        Assert.Equal(1, PlayerUtility.GetLocalPlayer().CustomProperties["Hull"]);
        Assert.Same(manager.GetPropertiesOfCategory(BuildingManager.PartCategory.Hull)[1], manager.GetSelectedProperty(BuildingManager.PartCategory.Hull));

        Set(motorSelector, "<SelectedTear>k__BackingField", 0);
        motorSelector.ConfirmSelection();
        Assert.Equal($"{1000 - 200 - 300 - 50}€", _budget.text);
        Set(selector, "<SelectedTear>k__BackingField", 0);
        selector.ConfirmSelection();
        Assert.Equal("-50€", _budget.text);
        Assert.Contains("[Error] Remaining budget is negative. Check configuration!", Host.LogLines);
        Assert.Equal(1, PlayerUtility.GetLocalPlayer().CustomProperties["Hull"]);
    }
}
