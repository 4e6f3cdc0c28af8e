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
    private ShopInventory _inventory;
    private ShopBoatBuilder _builder;

    // The shop scene in an offline room: the saved boat, the preview boat and the shop manager.
    private ShopManager OpenShop()
    {
        OfflineRoom(new Hashtable { { "Courses", new[] { "Speed record", "Slalom" } }, { "CourseNr", 1 } });
        _inventory = ShopBoatTests.Inventory(out BoatData data);
        data.Name = "Mine";
        var saves = Make<SaveManager>("Saves");
        saves.SaveBoat(data);
        saves.SaveSelectedBoatIndex(1);
        _builder = ShopBoatTests.NewBoat(_inventory).GetComponent<ShopBoatBuilder>();
        var shop = new GameObject("Shop");
        shop.SetActive(false);
        var manager = shop.AddComponent<ShopManager>();
        Set(manager, "_inventory", _inventory);
        Set(manager, "_boatBuilder", _builder);
        Set(manager, "_timer", new GameObject("Timer"));
        Set(manager, "_newBoatVisual", new GameObject("NewBoat"));
        foreach (var button in new[] { "_readyButton", "_notReadyButton", "_mapButton", "_menuButton" })
        {
            Set(manager, button, Make<Button>(button));
        }
        shop.SetActive(true);
        return manager;
    }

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
        var manager = OpenShop();
        Host.Step(1);
        Host.Click(Get<Button>(manager, "_readyButton"));
        Assert.Equal("Mine", PlayerUtility.GetLocalPlayer().GetBoatData().Name);
        Host.Step(120);
        Assert.Equal("Slalom", SceneManager.GetActiveScene().name);
        Assert.Equal(0, PlayerUtility.GetLocalPlayer().GetPlace());
    }

    [Fact]
    public void StatisticsPreviewTheBoatsValuesConfirmThemAndDropToTheMinimumWithoutABoat()
    {
        var manager = OpenShop();
        var go = new GameObject("Statistics");
        go.SetActive(false);
        var panel = go.AddComponent<ShopStatisticsPanel>();
        Set(panel, "_boatBuilder", _builder);
        Set(panel, "_hullDesignText", Make<TextMeshProUGUI>("Design"));
        var bars = new Dictionary<string, ShopPropertyBar>();
        foreach (var field in new[] { "_hydrodyncamicsBar", "_solarPanelsBar", "_batteryCapacityBar", "_batteryCurrentBar", "_massBar", "_maxThrustBar" })
        {
            Set(panel, field, bars[field] = Bar());
        }
        go.SetActive(true);
        float Shown(string bar, string slider = "_previewSlider") => Get<Slider>(bars[bar], slider).value;

        manager.SelectBoat(SaveManager.Instance.SelectedBoat);
        panel.ConfirmValues();
        Host.Step(2);
        Assert.Equal("hull", Get<TMP_Text>(panel, "_hullDesignText").text);
        Assert.Equal(4 - (2 * 2 + 1) / 2f, Shown("_hydrodyncamicsBar"));

        _builder.UpdateSingleItem(_inventory.GetHullByName("hull").GetFoilByName("nofoil"));
        Host.Step(2);
        Assert.Equal(0, Shown("_hydrodyncamicsBar"));
        Assert.Equal(1.5f, Shown("_hydrodyncamicsBar", "_confirmedSlider"));

        manager.HidePreview();
        Host.Step(2);
        Assert.Equal(400, Get<Slider>(bars["_solarPanelsBar"], "_previewSlider").minValue);
        Assert.Equal(400, Shown("_solarPanelsBar"));
        Assert.Equal(5000, Shown("_batteryCapacityBar"));
    }

    [Fact]
    public void PhotoViewHidesThePanelsAndSwitchesCamerasAfterTheDelay()
    {
        var cameras = Make<ShopCameraController>("Cameras");
        Set(cameras, "_defaultCamera", new GameObject("Default"));
        Set(cameras, "_photoCamera", new GameObject("Photo"));
        var motorCamera = Make<ShopItemCategoryTag>("Motor camera");
        Set(motorCamera, "_categoryTag", ShopItemCategory.Motor);
        var hullCamera = Make<ShopItemCategoryTag>("Hull camera");
        Set(cameras, "_categoryCameras", new List<ShopItemCategoryTag> { motorCamera, hullCamera });
        var go = new GameObject("Menu");
        go.SetActive(false);
        var menu = go.AddComponent<ShopMenuController>();
        var side = Make<RectTransform>("Side panel").gameObject.AddComponent<HideableSidePanel>();
        Set(menu, "hideableSidePanels", new List<HideableSidePanel> { side });
        Set(menu, "_shopViewButton", Make<Button>("Shop view"));
        Set(menu, "_photoViewButton", Make<Button>("Photo view"));
        Set(menu, "_cameraController", cameras);
        go.SetActive(true);
        Host.Step(70);
        Assert.False(motorCamera.gameObject.activeSelf);

        cameras.SetItemView(ShopItemCategory.Motor);
        Host.Step(70);
        Assert.True(motorCamera.gameObject.activeSelf);
        Assert.False(hullCamera.gameObject.activeSelf);

        Host.Click(Get<Button>(menu, "_photoViewButton"));
        Host.Step(30);
        Assert.True(motorCamera.gameObject.activeSelf);
        Host.Step(40);
        Assert.True(Get<GameObject>(cameras, "_photoCamera").activeSelf);
        Assert.False(motorCamera.gameObject.activeSelf);
        Assert.True(Get<bool>(side, "_isHidden"));
        Assert.False(Get<Button>(menu, "_photoViewButton").gameObject.activeSelf);

        Host.Click(Get<Button>(menu, "_shopViewButton"));
        Host.Step(70);
        Assert.False(Get<GameObject>(cameras, "_photoCamera").activeSelf);
        Assert.False(Get<bool>(side, "_isHidden"));
    }

    [Fact]
    public void BudgetFollowsTheSavedMoneyWhileShown()
    {
        var saves = Make<SaveManager>("Saves");
        saves.SaveMoney(250);
        var budget = Make<TextMeshProUGUI>("Budget");
        var panel = Make<ShopBudgetPanel>("Budget panel");
        Set(panel, "_budgetText", budget);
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
