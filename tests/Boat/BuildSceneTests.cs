/*
 * Exercises the build scene in an offline room. Opening it is expected to store seven drawn index
 * arrays in the room properties, show a 300€ budget and publish tier 2 for the local player's Hull
 * and BatteryPack. Confirming tiers through part selectors then moves the budget, which can drop
 * below zero with a logged error while the published hull keeps its last tier.
 */
using Photon.Pun;
using UnityEngine;
using StandIn;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class BuildSceneTests : BuildSceneTest
{
    /// <summary>
    /// Each test opens the scene through here, so the room already holds a BuildTime of 120 when
    /// the scene is created, and one host step is taken before any assertion reads the state.
    /// </summary>
    private BuildingManagerSO Open()
    {
        OfflineRoom(new Hashtable { { "BuildTime", 120 } });
        var manager = OpenBuildScene(Pool());
        Host.Step(1);
        return manager;
    }

    /// <summary>
    /// Reads the manager's private budget label; the tests compare its whole text, currency sign
    /// included.
    /// </summary>
    private static string Budget(BuildingManagerSO manager) => Get<TMPro.TMP_Text>(manager, "_budgetDisplay").text;

    [Fact]
    public void BuildSceneOfflineDrawsThePartsAndPublishesTheLastOfEach()
    {
        var manager = Open();
        // Each of the seven drawn arrays is expected to be 0, 1, 2; its last entry, 2, is the tier
        // the local player is expected to publish for Hull and BatteryPack below.
        var drawn = (int[][])PhotonNetwork.CurrentRoom.CustomProperties["RandomItems"];
        Assert.Equal(7, drawn.Length);
        Assert.All(drawn, indices => Assert.Equal(new[] { 0, 1, 2 }, indices));
        Assert.Equal(120, manager.BuildTime);
        Assert.Equal("300€", Budget(manager));
        Assert.Equal(2, PlayerUtility.GetLocalPlayer().CustomProperties["Hull"]);
        Assert.Equal(2, PlayerUtility.GetLocalPlayer().CustomProperties["BatteryPack"]);
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Assert.True(Get<GameObject>(Card, "_overviewPanel").activeSelf);
    }

    [Fact]
    public void PartSelectorConfirmsWithinTheBudgetOnly()
    {
        var manager = Open();
        // The selector's object is inactive while _category is set, so its activation code runs
        // with the category already in place.
        PartSelectorSO Selector(BuildingManager.PartCategory category)
        {
            var go = new GameObject(category.ToString());
            go.SetActive(false);
            var selector = Set(go.AddComponent<PartSelectorSO>(), "_category", category);
            go.SetActive(true);
            return selector;
        }
        var hulls = Selector(BuildingManager.PartCategory.Hull);
        var motors = Selector(BuildingManager.PartCategory.Motorization);
        Assert.Equal(2, hulls.ConfirmedTear);

        // Budget trace: 300€ at the start, 200€ after hull tier 1, 0€ after motor tier 0 and -100€
        // after hull tier 0, so each of these confirmations costs 100€.
        Set(hulls, "<SelectedTear>k__BackingField", 1);
        hulls.ConfirmSelection();
        Assert.Equal("200€", Budget(manager));
        Assert.Equal(1, PlayerUtility.GetLocalPlayer().CustomProperties["Hull"]);

        Set(motors, "<SelectedTear>k__BackingField", 0);
        motors.ConfirmSelection();
        Assert.Equal("0€", Budget(manager));
        // Going below zero only logs an error, and the final assertion expects the published hull
        // to stay at tier 1.
        Set(hulls, "<SelectedTear>k__BackingField", 0);
        hulls.ConfirmSelection();
        Assert.Equal("-100€", Budget(manager));
        Assert.Contains("[Error] Remaining budget is negative. Check configuration!", StandIn.Host.LogLines);
        Assert.Equal(1, PlayerUtility.GetLocalPlayer().CustomProperties["Hull"]);
    }
}
