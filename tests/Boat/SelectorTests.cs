/*
 * Checks the hull and foil menus against a boat preview. Previewing a tier changes the parts shown
 * under the preview and the description with its price, and the colour selector repaints the
 * previewed hull. Cancelling restores the confirmed build, and confirming publishes Hull, Foil and
 * Color for the local player and updates the hull overview. The hull and foil selectors reference
 * each other, so both are built inactive and are activated only after all their references are
 * set.
 */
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
    /// <summary>
    /// Builds a menu on an inactive object. The shared PartSelectorSO gets its category and three
    /// empty button slots before the typed component T is added, and the caller activates the
    /// object after wiring the rest.
    /// </summary>
    private static T Selector<T>(Category category) where T : MonoBehaviour
    {
        var go = new GameObject(category + " menu");
        go.SetActive(false);
        Set(Set(go.AddComponent<PartSelectorSO>(), "_category", category), "_buttons", new Button[3]);
        return go.AddComponent<T>();
    }

    [Fact]
    public void HullAndFoilMenusPreviewCompareConfirmAndCancelOnTheBoatPreview()
    {
        OfflineRoom(new Hashtable());
        var preview = Make<BoatPreview>("Preview");
        var hullParts = Hulls();
        OpenBuildScene(Pool(hullParts), m => Set(m, "_boat", preview));
        var overview = Make<OverviewElement>("Hull overview");
        overview.transform.SetParent(Get<GameObject>(Card, "_overviewPanel").transform);
        Set(overview, "_slider", Make<Slider>("Slider"));
        Set(overview, "_text", Make<TextMeshProUGUI>("Name"));
        var colors = Make<ColorSelector>("Colors");
        colors.gameObject.SetActive(false);
        Set(colors, "_preview", preview.gameObject);
        Set(colors, "_colorOptions", Get<ColorCollection>(hullParts[0].Visual.GetComponent<Paintable>(), "_colorOptions"));
        Set(colors, "_buttons", Enumerable.Range(0, 3).Select(i => Make<Image>("Color").gameObject.AddComponent<Button>()).ToArray());
        // Each colour button takes the Image on its own object as its image.
        foreach (var button in Get<Button[]>(colors, "_buttons"))
        {
            button.image = button.GetComponent<Image>();
        }
        var foils = Selector<FoilSelectorSO>(Category.Foil);
        var hulls = Selector<HullSelectorSO>(Category.Hull);
        Set(foils, "_hullSelector", hulls.GetComponent<PartSelectorSO>());
        Set(hulls, "_foilSelector", foils);
        Set(hulls, "_foilsButton", Make<Button>("Foils"));
        Set(hulls, "_colorSelector", colors);
        // Activation comes last and in this order, colours, foils and then hulls, after every
        // cross reference is set.
        colors.gameObject.SetActive(true);
        foils.gameObject.SetActive(true);
        hulls.gameObject.SetActive(true);
        Host.Step(1);
        string[] Shown() => preview.GetComponentsInChildren<Transform>().Where(t => t.parent == preview.transform).Select(t => t.name).ToArray();
        object Published(string key) => PlayerUtility.GetLocalPlayer().CustomProperties[key];
        Assert.Equal(1, Get<Slider>(overview, "_slider").value);

        foils.SetSelectedTier(0);
        // The preview description shows the foil's price of 100 followed by 300€ inside a colour
        // tag.
        Assert.Equal("Price: 100 <color=#8B0000>► 300€</color>", Get<TMP_Text>(Card, "_descriptionText").text);
        foils.ConfirmSelection();
        Assert.Equal(0, Published("Foil"));

        hulls.SetSelectedTier(0);
        // Hull tier 0 is expected to show only the hull and the propeller, with no foil child
        // under the preview.
        Assert.Equal(new[] { "hull0(Clone)", "propeller2(Clone)" }, Shown());
        var paint = preview.transform.Find("hull0(Clone)").GetComponent<Paintable>().Material;
        Assert.Equal(Color.red, paint.color);
        Host.Click(Get<Button[]>(colors, "_buttons")[1]);
        Assert.Equal(Color.green, paint.color);

        // Cancelling brings back the tier-2 hull with foil a2. The sort moves names starting with
        // p to the end, so the check does not depend on where the propeller sits in the child
        // order.
        hulls.CancelSelection();
        Assert.Equal(new[] { "hull2(Clone)", "foil a2(Clone)", "propeller2(Clone)" }, Shown().OrderBy(n => n[0] == 'p').ToArray());
        hulls.ConfirmSelection();
        Assert.Equal(0, Published("Foil"));

        // After hull tier 0 is confirmed, Foil is expected to read 2 even though foil tier 0 was
        // confirmed earlier, and the foils button is expected to be non-interactable.
        hulls.SetSelectedTier(0);
        hulls.ConfirmSelection();
        colors.ConfirmColor();
        Assert.Equal(0, Published("Hull"));
        Assert.Equal(2, Published("Foil"));
        Assert.Equal(1, Published("Color"));
        Assert.False(Get<Button>(hulls, "_foilsButton").interactable);
        // The overview slider goes from 1 after the start-up step to 3 once hull tier 0 is
        // confirmed.
        Assert.Equal(3, Get<Slider>(overview, "_slider").value);
        Assert.Equal("HullPropertiesSO0", Get<TMP_Text>(overview, "_text").text);
    }
}
