/*
 * Tests the small menu components one at a time: the confirmation popup, the delete-data flow in
 * settings, inputs and toggles kept in PlayerPrefs, a button gated on filled fields, tab
 * selection, the sticker picker, map cards, a slider display and partner logos. A component whose
 * setup must see its fields is added to an inactive GameObject, has them set, and is only then
 * activated. Clicks, edits and slides go through Host so that the components' own listeners fire.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuWidgetsTests : MenusTests
{
    /// <summary>
    /// Clicks the popup's yes button; No below clicks its no button.
    /// </summary>
    private static void Yes(MenuPopup popup) => Host.Click(Get<Button>(popup, "_yesButton"));

    private static void No(MenuPopup popup) => Host.Click(Get<Button>(popup, "_noButton"));

    [Fact]
    public void APopupHidesItsCallerAndRunsTheChosenActionThenRestoresTheCaller()
    {
        MenuPopup popup = NewPopup();
        GameObject caller = new GameObject("Caller");
        int yes = 0, no = 0;

        // A null yes label falls back to "Yes", and the caller is hidden while the popup is up.
        popup.Show("Title", "Sure?", null, () => yes++, "Cancel", () => no++, caller);
        Assert.False(caller.activeSelf);
        Assert.True(Get<GameObject>(popup, "_popupScreen").activeSelf);
        Assert.Equal("Yes", Get<TMP_Text>(popup, "_yesButtonLabel").text);
        Assert.Equal("Cancel", Get<TMP_Text>(popup, "_noButtonLabel").text);
        // Choosing No runs only the no action, brings the caller back and hides the popup screen.
        No(popup);

        Assert.Equal((0, 1), (yes, no));
        Assert.True(caller.activeSelf);
        Assert.False(Get<GameObject>(popup, "_popupScreen").activeSelf);

        // This time there is no caller and no no-action; the second Yes click finds the popup
        // already closed, so yes goes from 0 to 1, not 2.
        popup.Show("Title", "Sure?", "Delete", () => yes++);
        Yes(popup);
        Yes(popup);
        Assert.Equal((1, 1), (yes, no));
    }

    [Fact]
    public void DeletingTheDataAfterConfirmingClearsThePrefsAndRestartsTheGame()
    {
        Host.LoadScene("Main Menu scene");
        MenuPopup popup = NewPopup();
        Button delete = Add<Button>();
        Toggle tutorial = Add<Toggle>(), arrow = Add<Toggle>();
        // A saved 0 makes the guide arrow toggle start off, while the tutorial toggle, with
        // nothing saved, starts on.
        PlayerPrefs.SetInt("ShowGuideArrow", 0);
        Build<SettingsMenuController>("_deleteDataButton", delete, "_showTutorial", tutorial, "_showGuideArrow", arrow);
        Host.Step(1);
        Assert.True(tutorial.isOn);
        Assert.False(arrow.isOn);

        // Switching the tutorial off is written to prefs at once.
        Host.Click(tutorial);
        Assert.False(PlayerPrefsUtility.GetShowTutorial());
        Host.Click(delete);
        Host.Step(1);
        // Delete only asks first, so the scene stays loaded until the popup is confirmed.
        Assert.Equal("Main Menu scene", SceneManager.GetActiveScene().name);
        Yes(popup);
        Host.Step(1);

        Assert.True(PlayerPrefsUtility.GetShowTutorial());
        Assert.True(PlayerPrefsUtility.GetShowGuideArrow());
        // After confirming, both settings are back to their defaults and the scene at build index
        // 0 is loaded.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AnInputAndAToggleKeepTheirValuesBetweenSessions()
    {
        PlayerPrefs.SetString("code", "OLD");
        GameObject go = new GameObject("Fields");
        // The object is inactive while the keys are set, so each persistent component loads its
        // saved value when activated.
        go.SetActive(false);
        TMP_InputField field = go.AddComponent<TMP_InputField>();
        Set(go.AddComponent<PersistentInputField>(), "_propertyKey", "code");
        Toggle toggle = go.AddComponent<Toggle>();
        Set(go.AddComponent<PersistentToggle>(), "_propertyKey", "flag");
        go.SetActive(true);
        Assert.Equal("OLD", field.text);
        // "flag" has no saved value, so the toggle starts off.
        Assert.False(toggle.isOn);

        Host.EndEdit(field, "NEW");
        Host.Click(toggle);

        Assert.Equal("NEW", PlayerPrefs.GetString("code"));
        // The toggle's state is saved as the string "true", not as an int.
        Assert.Equal("true", PlayerPrefs.GetString("flag"));
    }

    [Fact]
    public void AButtonIsPressableOnlyWhileAllItsFieldsAreFilled()
    {
        TMP_InputField name = Add<TMP_InputField>(), code = Add<TMP_InputField>();
        GameObject go = new GameObject("Join");
        go.SetActive(false);
        // Only the checker is added here; the Button read below is on the same object.
        Set(go.AddComponent<MandatoryInputFieldsForButton>(), "_inputFields", new[] { name, code });
        go.SetActive(true);
        Host.Step(1);
        Button button = go.GetComponent<Button>();
        // Both fields start empty, so the button is off; it turns on only once every field has
        // text, and off again when any is cleared.
        Assert.False(button.interactable);

        Host.EndEdit(name, "Ann");
        Assert.False(button.interactable);
        Host.EndEdit(code, "X1");
        Assert.True(button.interactable);
        Host.EndEdit(name, "");
        Assert.False(button.interactable);
    }

    [Fact]
    public void TabButtonsShowTheirTabAndCloseButtonsHideIt()
    {
        Button[] buttons = { Add<Button>(), Add<Button>() };
        Button[] close = { Add<Button>(), Add<Button>() };
        GameObject[] tabs = { new GameObject("Tab 0"), new GameObject("Tab 1") };
        Build<MultiButtonTabSelector>("_buttons", buttons, "_tabs", tabs, "_closeButtons", close);
        Host.Step(1);
        // At start tab 0 is shown, tab 1 is hidden, and the selected tab's button cannot be
        // pressed.
        Assert.True(tabs[0].activeSelf);
        Assert.False(tabs[1].activeSelf);
        Assert.False(buttons[0].interactable);

        Host.Click(buttons[1]);
        Assert.Equal((false, true), (tabs[0].activeSelf, tabs[1].activeSelf));
        Assert.Equal((true, false), (buttons[0].interactable, buttons[1].interactable));
        // A close button hides its tab and makes that tab's button pressable again.
        Host.Click(close[1]);
        Assert.False(tabs[1].activeSelf);
        Assert.True(buttons[1].interactable);
    }

    [Fact]
    public void TabsThatDoNotMatchTheirButtonsAreReportedAndNoneIsSelected()
    {
        GameObject[] tabs = { new GameObject("Tab 0") };
        // Two buttons against one tab is a mismatch: an error naming the number of buttons is
        // logged and no tab is selected, so tab 0 keeps its initial active state.
        Build<MultiButtonTabSelector>("_buttons", new[] { Add<Button>(), Add<Button>() }, "_tabs", tabs, "_closeButtons", new Button[0]);
        Host.Step(1);

        Assert.Contains(Host.LogLines, l => l.StartsWith("[Error]") && l.Contains("number of buttons"));
        Assert.True(tabs[0].activeSelf);
    }

    [Fact]
    public void TheStickerPickerCyclesItsSpritesAndAppliesTheIndexToTheLocalPlayer()
    {
        OnlineRoom(new Hashtable());
        Sprite[] sprites = { NewSprite(), NewSprite(), NewSprite() };
        StickerCollection stickers = ScriptableObject.CreateInstance<StickerCollection>();
        stickers.sprites = sprites;
        stickers.propertyKey = "logo";
        Image display = Add<Image>();
        PlayerPropertySelector selector = Build<PlayerPropertySelector>("_display", display, "_options", stickers);
        Host.Step(1);
        Assert.Same(sprites[0], display.sprite);

        // Going back from index 0 wraps to the last sprite, 2; two steps forward then go 2 to 0 to
        // 1.
        selector.PreviousOption();
        Assert.Same(sprites[2], display.sprite);
        selector.NextOption();
        selector.NextOption();
        Assert.Same(sprites[1], display.sprite);
        selector.Apply();
        Host.Step(1);

        // Apply stores the index, 1, not the sprite, as the local player's "logo" custom property.
        Assert.Equal(1, PhotonNetwork.LocalPlayer.CustomProperties["logo"]);
    }

    [Fact]
    public void AMapCardShowsTheMapItsPlayerCountAndItsWeather()
    {
        Sprite sunny = NewSprite(), cloudy = NewSprite(), picture = NewSprite();
        MapDisplay card = Build<MapDisplay>("_playerCountText", Text(), "_mapImage", Add<Image>(), "_weatherImage", Add<Image>(),
            "_sunnySprite", sunny, "_cloudySprite", cloudy);
        MapData map = ScriptableObject.CreateInstance<MapData>();
        map.MapSprite = picture;
        map.MaxPlayerCount = 6;
        // Raining weather is shown with the cloudy sprite, and the player count 6 is written as
        // text.
        map.Weather = MapWeatherInfo.Raining;

        card.SelectMap(map);

        Assert.Same(map, card.GetSelected());
        Assert.Equal("6", Get<TMP_Text>(card, "_playerCountText").text);
        Assert.Same(picture, Get<Image>(card, "_mapImage").sprite);
        Assert.Same(cloudy, Get<Image>(card, "_weatherImage").sprite);
        map.Weather = MapWeatherInfo.Sunny;
        card.SelectMap(map);
        Assert.Same(sunny, Get<Image>(card, "_weatherImage").sprite);
    }

    [Fact]
    public void ASliderWritesItsValueIntoItsField()
    {
        Slider slider = Add<Slider>();
        TMP_InputField display = Add<TMP_InputField>();
        Build<SliderValueDisplay>("_slider", slider, "_display", display);
        Host.Step(1);

        Host.Slide(slider, 0.5f);

        // The expected text is built with the float's own ToString, so it matches whatever the
        // current culture writes for 0.5.
        Assert.Equal(0.5f.ToString(), display.text);
    }

    [Fact]
    public void ThePartnerLogoMaterialGoesOnEveryRendererWrappingAroundTheList()
    {
        MaterialCollection logos = ScriptableObject.CreateInstance<MaterialCollection>();
        logos.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
        MeshRenderer[] renderers = { Add<MeshRenderer>(), Add<MeshRenderer>() };
        PartnerLogoDisplay display = Build<PartnerLogoDisplay>("_logos", logos, "_meshRenderers", renderers);

        // Index 3 with two materials wraps to 3 % 2 = 1, and every renderer gets materials[1].
        display.SetPartnerLogo(3);

        Assert.Same(logos.materials[1], renderers[0].sharedMaterial);
        Assert.Same(logos.materials[1], renderers[1].sharedMaterial);
    }
}
