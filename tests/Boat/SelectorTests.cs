using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Category = BuildingManager.PartCategory;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class SelectorTests : BuildSceneTest
{
    private static T Selector<T>(Category category, int buttons) where T : MonoBehaviour
    {
        var go = new GameObject(category + " menu");
        go.SetActive(false);
        Set(go.AddComponent<PartSelectorSO>(), "_category", category);
        Set(go.GetComponent<PartSelectorSO>(), "_buttons", new Button[buttons]);
        return go.AddComponent<T>();
    }

    private static Button ColorButton(int i)
    {
        var button = Make<Button>("Color " + i);
        button.image = button.gameObject.AddComponent<Image>();
        return button;
    }

    [Fact]
    public void HullAndFoilMenusPreviewCompareConfirmAndCancelOnTheBoatPreview()
    {
        OfflineRoom(new Hashtable());
        var preview = Make<BoatPreview>("Preview");
        var hullParts = Hulls();
        OpenBuildScene(Pool(hullParts, Propellers()), m => Set(m, "_boat", preview));
        var element = new GameObject("Hull overview");
        element.transform.SetParent(Get<GameObject>(Card, "_overviewPanel").transform);
        var overview = element.AddComponent<OverviewElement>();
        Set(overview, "_slider", Make<Slider>("Slider"));
        Set(overview, "_text", Make<TextMeshProUGUI>("Name"));
        var colors = Make<ColorSelector>("Colors");
        colors.gameObject.SetActive(false);
        Set(colors, "_preview", preview.gameObject);
        Set(colors, "_colorOptions", Get<ColorCollection>(hullParts[0].Visual.GetComponent<Paintable>(), "_colorOptions"));
        Set(colors, "_buttons", Enumerable.Range(0, 3).Select(ColorButton).ToArray());
        var foils = Selector<FoilSelectorSO>(Category.Foil, 3);
        var hulls = Selector<HullSelectorSO>(Category.Hull, 3);
        Set(foils, "_hullSelector", hulls.GetComponent<PartSelectorSO>());
        Set(hulls, "_foilSelector", foils);
        Set(hulls, "_foilsButton", Make<Button>("Foils"));
        Set(hulls, "_colorSelector", colors);
        colors.gameObject.SetActive(true);
        foils.gameObject.SetActive(true);
        hulls.gameObject.SetActive(true);
        Host.Step(1);
        string[] Shown() => preview.GetComponentsInChildren<Transform>().Where(t => t.parent == preview.transform).Select(t => t.name).ToArray();
        string Text(string field) => Get<TMP_Text>(Card, field).text;
        object Published(string key) => PlayerUtility.GetLocalPlayer().CustomProperties[key];
        Assert.Equal(1, Get<Slider>(overview, "_slider").value);

        foils.SetSelectedTier(0);
        Assert.Equal("Price: 100 <color=#8B0000>► 300€</color>", Text("_descriptionText"));
        foils.ConfirmSelection();
        Assert.Equal(0, Published("Foil"));

        hulls.SetSelectedTier(0);
        Assert.Equal(new[] { "hull0(Clone)", "propeller2(Clone)" }, Shown());
        Assert.Equal("HullPropertiesSO0", Text("_itemNameText"));
        var paint = preview.transform.Find("hull0(Clone)").GetComponent<Paintable>().Material;
        Assert.Equal(Color.red, paint.color);
        Host.Click(Get<Button[]>(colors, "_buttons")[1]);
        Assert.Equal(Color.green, paint.color);

        hulls.CancelSelection();
        Assert.Equal(new[] { "hull2(Clone)", "foil a2(Clone)", "propeller2(Clone)" }, Shown().OrderBy(n => n[0] == 'p').ToArray());
        hulls.ConfirmSelection();
        Assert.Equal(0, Published("Foil"));

        hulls.SetSelectedTier(0);
        hulls.ConfirmSelection();
        colors.ConfirmColor();
        Assert.Equal(0, Published("Hull"));
        Assert.Equal(2, Published("Foil"));
        Assert.Equal(1, Published("Color"));
        Assert.False(Get<Button>(hulls, "_foilsButton").interactable);
        Assert.Equal(3, Get<Slider>(overview, "_slider").value);
        Assert.Equal("HullPropertiesSO0", Get<TMP_Text>(overview, "_text").text);
    }
}
