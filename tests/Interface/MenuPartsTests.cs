using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuPartsTests : GameTest
{
    [Fact]
    public void ANumberFieldClampsToItsRangeAndClearsWhatIsNotANumber()
    {
        GameObject go = new GameObject("Players");
        go.SetActive(false);
        TMP_InputField field = go.AddComponent<TMP_InputField>();
        InputFieldNumberConstraint constraint = go.AddComponent<InputFieldNumberConstraint>();
        Set(constraint, "_maxValue", 8);
        go.SetActive(true);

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
    public void TheCourseCarouselWrapsAroundAndShowsEachMap()
    {
        CourseScrollSelector selector = Make.Selector("Slalom", new GameObject("Menu"), out Button previous, out Button next);
        MapData bay = Make.Map("Bay", 10, MapWeatherInfo.Sunny, "Slalom");
        MapData river = Make.Map("River", 6, MapWeatherInfo.CloudHigh, "Slalom");
        List<MapData> picked = new List<MapData>();
        selector.OnCourseSelected = new UnityEngine.Events.UnityEvent<MapData>();
        selector.OnCourseSelected.AddListener(picked.Add);
        selector.Initialize(new List<MapData> { bay, river });
        Image weather = Get<Image>(selector, "_weatherImage");
        DottedSlider dots = Get<DottedSlider>(selector, "_indexerSlider");

        Host.Click(previous);

        Assert.Same(river, selector.GetSelected());
        Assert.Same(river.MapSprite, Get<Image>(selector, "_mapImage").sprite);
        Assert.Equal("6", Get<TMP_Text>(selector, "_playerCountText").text);
        Assert.Same(Get<Sprite>(selector, "_cloudySprite"), weather.sprite);
        Assert.Equal(2, dots.transform.childCount);
        Assert.Equal(Color.white, dots.transform.GetChild(1).GetComponent<Image>().color);
        Assert.NotEqual(Color.white, dots.transform.GetChild(0).GetComponent<Image>().color);

        Host.Click(next);

        Assert.Same(bay, selector.GetSelected());
        Assert.Same(Get<Sprite>(selector, "_sunnySprite"), weather.sprite);
        Assert.Equal(new[] { bay, river, bay }, picked);
        selector.SelectCourse(river);
        Assert.Same(river, selector.GetSelected());
    }

    [Fact]
    public void OpeningTheHostMenuPresetsTheChampionshipCourses()
    {
        Launcher launcher = Make.Launcher();
        GameObject menu = new GameObject("Main menu");
        menu.SetActive(false);
        Set(menu.AddComponent<MainMenu>(), "_launcher", launcher);
        GameObject go = new GameObject("Host menu");
        go.SetActive(false);
        HostGameMenu hostMenu = go.AddComponent<HostGameMenu>();
        Button championship = Make.Ui<Button>("Championship", go), single = Make.Ui<Button>("Single", go);
        single.interactable = false;
        Set(hostMenu, "_championshipButton", championship);
        Set(hostMenu, "_singleRaceButton", single);
        Set(hostMenu, "_mainMenu", menu.GetComponent<MainMenu>());

        go.SetActive(true);

        Assert.Equal(new[] { "Speed record", "Manoeuvrability", "Slalom", "Championship setup scene", "Championship" }, Get<string[]>(launcher, "_courses"));
        Assert.False(championship.interactable);
        Assert.True(single.interactable);
    }

    [Fact]
    public void TheVersionIsShownWithAV()
    {
        Host.ApplicationVersion = "1.4.2";
        GameObject go = new GameObject("Version");
        go.SetActive(false);
        Set(go.AddComponent<GameVersionDisplay>(), "_versionText", go.AddComponent<TextMeshProUGUI>());
        go.SetActive(true);

        Host.Step(1);

        Assert.Equal("v1.4.2", go.GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void ADropdownWindowOpensAndClosesWithItsToggle()
    {
        GameObject go = new GameObject("Window");
        go.SetActive(false);
        Toggle toggle = go.AddComponent<Toggle>();
        DropdownWindow window = go.AddComponent<DropdownWindow>();
        GameObject open = new GameObject("Open"), closed = new GameObject("Closed"), content = new GameObject("Content");
        Set(window, "_openGraphics", open);
        Set(window, "_closedGraphics", closed);
        Set(window, "_children", new[] { content });
        go.SetActive(true);
        Host.Step(1);

        Host.Click(toggle);
        Assert.True(open.activeSelf && content.activeSelf);
        Assert.False(closed.activeSelf);

        Host.Click(toggle);
        Assert.False(open.activeSelf || content.activeSelf);
        Assert.True(closed.activeSelf);
    }

    [Fact]
    public void AGameObjectLastsUntilTheGameReturnsToTheFrontEndScenes()
    {
        GameObject tracker = new GameObject("Result tracker");
        tracker.AddComponent<DestroyAfterGameOver>();

        Host.LoadScene("Lobby Menu scene");
        Host.LoadScene("Speed record");
        Host.Step(1);
        Assert.True(tracker != null);

        Host.LoadScene("Main Menu scene");
        Host.Step(1);
        Assert.True(tracker == null);
    }

    [Fact]
    public void DeveloperOnlyObjectsRemoveThemselves()
    {
        GameObject go = new GameObject("Debug panel");
        go.AddComponent<DevOnlyObject>();

        Host.Step(1);

        Assert.True(go == null);
    }
}
