/*
 * Tests of small menu parts, each built in code with the base helpers and driven through the Host
 * input calls. They cover the number input constraint, the course carousel, the host menu's
 * preset, the version label, the dropdown window, and objects removed by scene changes or at
 * startup.
 */
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuPartsTests : InterfaceTest
{
    [Fact]
    public void NumberFieldClampsOrClears()
    {
        GameObject go = new GameObject("Players");
        // The object stays inactive so that _maxValue is set before the constraint starts.
        go.SetActive(false);
        TMP_InputField field = go.AddComponent<TMP_InputField>();
        InputFieldNumberConstraint constraint = go.AddComponent<InputFieldNumberConstraint>();
        Set(constraint, "_maxValue", 8);
        go.SetActive(true);

        // Ending an edit clamps or clears the text. With a maximum of 8, "0" becomes "1", "12"
        // becomes "8", "5" stays, and the non-number "x" is cleared.
        Host.EndEdit(field, "0");
        Assert.Equal("1", field.text);
        Host.EndEdit(field, "12");
        Assert.Equal("8", field.text);
        Host.EndEdit(field, "5");
        Assert.Equal("5", field.text);
        Host.EndEdit(field, "x");
        Assert.Equal("", field.text);
    }

    [Fact]
    public void CourseCarouselWrapsAndShowsMaps()
    {
        CourseScrollSelector selector = Selector("Slalom", new GameObject("Menu"));
        // Sunny maps show the sunny sprite and CloudHigh maps the cloudy one, as the asserts below
        // expect.
        MapData bay = Map("Bay", 10, MapWeatherInfo.Sunny, "Slalom");
        MapData river = Map("River", 6, MapWeatherInfo.CloudHigh, "Slalom");
        List<MapData> picked = new List<MapData>();
        selector.OnCourseSelected = new UnityEngine.Events.UnityEvent<MapData>();
        selector.OnCourseSelected.AddListener(picked.Add);
        // Initialize selects the first map, bay, and already raises OnCourseSelected once.
        selector.Initialize(new List<MapData> { bay, river });
        Image weather = Get<Image>(selector, "_weatherImage");
        DottedSlider dots = Get<DottedSlider>(selector, "_indexerSlider");

        // Going back from the first map wraps to the last one, river.
        Host.Click(Get<Button>(selector, "_previousButton"));

        Assert.Same(river, selector.GetSelected());
        Assert.Same(river.MapSprite, Get<Image>(selector, "_mapImage").sprite);
        Assert.Equal("6", Get<TMP_Text>(selector, "_playerCountText").text);
        Assert.Same(Get<Sprite>(selector, "_cloudySprite"), weather.sprite);
        // There is one dot per map; the dot of the current map is white and the others are not.
        Assert.Equal(2, dots.transform.childCount);
        Assert.Equal(Color.white, dots.transform.GetChild(1).GetComponent<Image>().color);
        Assert.NotEqual(Color.white, dots.transform.GetChild(0).GetComponent<Image>().color);

        Host.Click(Get<Button>(selector, "_nextButton"));

        Assert.Same(bay, selector.GetSelected());
        Assert.Same(Get<Sprite>(selector, "_sunnySprite"), weather.sprite);
        // The events come from Initialize (bay), previous (river) and next (bay, wrapping forward
        // from the last map).
        Assert.Equal(new[] { bay, river, bay }, picked);
        selector.SelectCourse(river);
        Assert.Same(river, selector.GetSelected());
    }

    [Fact]
    public void HostMenuPresetsChampionship()
    {
        Launcher launcher = On(Wired<Launcher>("Launcher"));
        // Set returns its target, so each menu is wired, given its reference and kept in one
        // expression.
        MainMenu menu = Set(Wired<MainMenu>("Main menu"), "_launcher", launcher);
        HostGameMenu hostMenu = Set(Wired<HostGameMenu>("Host menu"), "_mainMenu", menu);
        Button championship = Get<Button>(hostMenu, "_championshipButton"), single = Get<Button>(hostMenu, "_singleRaceButton");
        // The single-race button is disabled beforehand, so the assert shows that opening the menu
        // turns it back on.
        single.interactable = false;

        On(hostMenu);

        // Opening the host menu fills the launcher's course list with the five championship
        // entries and disables the championship button.
        Assert.Equal(new[] { "Speed record", "Manoeuvrability", "Slalom", "Championship setup scene", "Championship" }, Get<string[]>(launcher, "_courses"));
        Assert.False(championship.interactable);
        Assert.True(single.interactable);
    }

    [Fact]
    public void VersionIsShown()
    {
        Host.ApplicationVersion = "1.4.2";
        GameVersionDisplay display = On(Wired<GameVersionDisplay>("Version"));

        // The label is written within one step after activation, with a "v" prefix.
        Host.Step(1);

        Assert.Equal("v1.4.2", Get<TMP_Text>(display, "_versionText").text);
    }

    [Fact]
    public void DropdownWindowFollowsToggle()
    {
        GameObject content = new GameObject("Content");
        // The content object is not a child of the window, so only the window's _children list
        // links it to the toggle.
        DropdownWindow window = On(Set(Wired<DropdownWindow>("Window"), "_children", new[] { content }));
        GameObject open = Get<GameObject>(window, "_openGraphics"), closed = Get<GameObject>(window, "_closedGraphics");
        Toggle toggle = window.GetComponent<Toggle>();
        // One step runs before the first click.
        Host.Step(1);

        Host.Click(toggle);
        Assert.True(open.activeSelf && content.activeSelf);
        Assert.False(closed.activeSelf);

        Host.Click(toggle);
        Assert.False(open.activeSelf || content.activeSelf);
        Assert.True(closed.activeSelf);
    }

    [Fact]
    public void KeptUntilBackToFrontEnd()
    {
        GameObject tracker = new GameObject("Result tracker");
        tracker.AddComponent<DestroyAfterGameOver>();

        // The tracker survives the lobby and race scenes and is destroyed only once the main menu
        // scene loads.
        Host.LoadScene("Lobby Menu scene");
        Host.LoadScene("Speed record");
        Host.Step(1);
        Assert.True(tracker != null);

        Host.LoadScene("Main Menu scene");
        Host.Step(1);
        Assert.True(tracker == null);
    }

    [Fact]
    public void DevOnlyObjectsGo()
    {
        GameObject go = new GameObject("Debug panel");
        go.AddComponent<DevOnlyObject>();

        // Within one step in this run, the object holding DevOnlyObject is destroyed.
        Host.Step(1);

        Assert.True(go == null);
    }
}
