/*
 * Covers the shop scene's panels around a saved boat in an offline room. Ready publishes the
 * selected boat and loads the course, and the statistics panel previews and confirms the
 * hydrodynamics value. The menu switches between shop and photo cameras after a delay, and the
 * budget panel follows the saved money only while it is active. OpenShop is shared with the shop
 * boat tests.
 */
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ShopPanelTests : BuildSceneTest
{
    // The shop scene in an offline room: the saved boat (selected), the preview boat and the shop manager.
    internal static ShopManager OpenShop(out ShopInventory inventory, out ShopBoatBuilder builder)
    {
        OfflineRoom(new Hashtable { { "Courses", new[] { "Speed record", "Slalom" } }, { "CourseNr", 1 } });
        inventory = ShopBoatTests.Inventory(out BoatData data);
        Make<SaveManager>("Saves").SaveBoat(data);
        SaveManager.Instance.SaveSelectedBoatIndex(1);
        builder = ShopBoatTests.NewBoat(inventory).GetComponent<ShopBoatBuilder>();
        var shop = new GameObject("Shop");
        shop.SetActive(false);
        var manager = shop.AddComponent<ShopManager>();
        Set(manager, "_inventory", inventory);
        Set(manager, "_boatBuilder", builder);
        Set(manager, "_timer", new GameObject("Timer"));
        Set(manager, "_newBoatVisual", new GameObject("NewBoat"));
        foreach (var button in new[] { "_readyButton", "_notReadyButton", "_mapButton", "_menuButton" })
        {
            Set(manager, button, Make<Button>(button));
        }
        shop.SetActive(true);
        return manager;
    }

    /// <summary>
    /// Gives each property bar a preview slider, a confirmed slider and a fill image, each on its
    /// own object.
    /// </summary>
    private static ShopPropertyBar Bar()
    {
        var bar = Make<ShopPropertyBar>("Bar");
        Set(bar, "_previewSlider", Make<Slider>("Preview"));
        Set(bar, "_confirmedSlider", Make<Slider>("Confirmed"));
        Set(bar, "_fillImage", Make<Image>("Fill"));
        return bar;
    }

    [Fact]
    public void ReadyPublishesTheSelectedBoatAndLoadsTheCourse()
    {
        NewLoadingScreen();
        var manager = OpenShop(out _, out _);
        Host.Step(1);
        Host.Click(Get<Button>(manager, "_readyButton"));
        // Right after the click the local player already carries Boat 1, while the scene check
        // waits for 120 steps.
        Assert.Equal("Boat 1", PlayerUtility.GetLocalPlayer().GetBoatData().Name);
        Host.Step(120);
        Assert.Equal("Slalom", SceneManager.GetActiveScene().name);
        Assert.Equal(0, PlayerUtility.GetLocalPlayer().GetPlace());
    }

    [Fact]
    public void StatisticsPreviewTheBoatsValuesConfirmThemAndDropToTheMinimumWithoutABoat()
    {
        var manager = OpenShop(out var inventory, out var builder);
        var go = new GameObject("Statistics");
        go.SetActive(false);
        // The panel is wired on an inactive object, and its six bars are added before activation.
        var panel = Set(Set(go.AddComponent<ShopStatisticsPanel>(), "_boatBuilder", builder), "_hullDesignText", Make<TextMeshProUGUI>("Design"));
        foreach (var field in new[] { "_hydrodyncamicsBar", "_solarPanelsBar", "_batteryCapacityBar", "_batteryCurrentBar", "_massBar", "_maxThrustBar" })
        {
            Set(panel, field, Bar());
        }
        go.SetActive(true);
        float Shown(string slider) => Get<Slider>(Get<ShopPropertyBar>(panel, "_hydrodyncamicsBar"), slider).value;
        var hull = inventory.GetHullByName("hull");

        manager.SelectBoat(SaveManager.Instance.SelectedBoat);
        panel.ConfirmValues();
        Host.Step(2);
        Assert.Equal("hull", Get<TMP_Text>(panel, "_hullDesignText").text);
        // With the foil the expected value is 4 - (2 × 2 + 1) / 2 = 1.5. With nofoil the inner
        // term becomes 2 × 2 + 4, giving 4 - 4 = 0.
        Assert.Equal(4 - (2 * 2 + 1) / 2f, Shown("_previewSlider"));
        builder.UpdateSingleItem(hull.GetFoilByName("nofoil"));
        Host.Step(2);
        Assert.Equal(4 - (2 * 2 + 4) / 2f, Shown("_previewSlider"));
        // The confirmed slider keeps the 1.5 from ConfirmValues while the preview follows nofoil.
        Assert.Equal(1.5f, Shown("_confirmedSlider"));
        builder.UpdateSingleItem(hull.GetFoilByName("foil"));
        Host.Step(2);
        // Once the preview is hidden, the preview slider is expected to fall to 0 even though foil
        // was restored.
        manager.HidePreview();
        Host.Step(2);
        Assert.Equal(0, Shown("_previewSlider"));
    }

    [Fact]
    public void PhotoViewHidesThePanelsAndSwitchesCamerasAfterTheDelay()
    {
        var cameras = Make<ShopCameraController>("Cameras");
        var photo = new GameObject("Photo");
        Set(Set(cameras, "_photoCamera", photo), "_defaultCamera", new GameObject("Default"));
        // The motor camera is matched to ShopItemCategory.Motor through its tag component, and it
        // stays off after the first 70 steps.
        var motorCamera = Set(Make<ShopItemCategoryTag>("Motor camera"), "_categoryTag", ShopItemCategory.Motor);
        Set(cameras, "_categoryCameras", new List<ShopItemCategoryTag> { motorCamera });
        var go = new GameObject("Menu");
        go.SetActive(false);
        var menu = go.AddComponent<ShopMenuController>();
        var side = Make<RectTransform>("Side panel").gameObject.AddComponent<HideableSidePanel>();
        Set(menu, "hideableSidePanels", new List<HideableSidePanel> { side });
        Set(Set(Set(menu, "_shopViewButton", Make<Button>("Shop")), "_photoViewButton", Make<Button>("Photo")), "_cameraController", cameras);
        go.SetActive(true);
        // View switches are checked after 70 steps. At 30 steps after the photo click the motor
        // camera is still on, and by 70 the photo camera has replaced it and the side panel is
        // hidden.
        Host.Step(70);
        Assert.False(motorCamera.gameObject.activeSelf);

        cameras.SetItemView(ShopItemCategory.Motor);
        Host.Step(70);
        Assert.True(motorCamera.gameObject.activeSelf);

        Host.Click(Get<Button>(menu, "_photoViewButton"));
        Host.Step(30);
        Assert.True(motorCamera.gameObject.activeSelf);
        Host.Step(40);
        Assert.True(photo.activeSelf);
        Assert.False(motorCamera.gameObject.activeSelf);
        Assert.True(Get<bool>(side, "_isHidden"));

        Host.Click(Get<Button>(menu, "_shopViewButton"));
        Host.Step(70);
        Assert.False(photo.activeSelf);
        Assert.False(Get<bool>(side, "_isHidden"));
    }

    [Fact]
    public void BudgetFollowsTheSavedMoneyWhileShown()
    {
        // The panel is turned off and on so it shows the 250 saved before it appeared. Buying for
        // 100 updates it to 150 while it is active, and saving 900 while it is inactive leaves the
        // text unchanged.
        var saves = Make<SaveManager>("Saves");
        saves.SaveMoney(250);
        var budget = Make<TextMeshProUGUI>("Budget");
        var panel = Set(Make<ShopBudgetPanel>("Budget panel"), "_budgetText", budget);
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        Assert.Equal("250", budget.text);
        saves.BuyItem("motor", 100);
        Assert.Equal("150", budget.text);
        panel.gameObject.SetActive(false);
        saves.SaveMoney(900);
        Assert.Equal("150", budget.text);
    }
}
