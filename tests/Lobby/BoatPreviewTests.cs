/*
 * Tests the boat preview. A BuildingManagerSO instance is given three hulls, foils and propellers
 * with prefab visuals. The preview is expected to show the last part of each category, follow
 * ShowProperty calls, drop foils on a hull that does not support them, and still show the last
 * offered part when fewer parts are on offer.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Category = BuildingManager.PartCategory;

public class BoatPreviewTests : SceneTest
{
    private static GameObject Visual(string name) => Host.CreatePrefab(name);

    /// <summary>
    /// Always makes three parts, with tiers 1 to 3.
    /// </summary>
    private static T[] Parts<T>(System.Action<T, int> setup) where T : BoatPropertiesSO
    {
        return Enumerable.Range(0, 3).Select(i =>
        {
            T part = ScriptableObject.CreateInstance<T>();
            part.Tier = i + 1;
            setup(part, i);
            return part;
        }).ToArray();
    }

    [Fact]
    public void ThePreviewShowsTheLastPartsAndFollowsTheSelection()
    {
        HullPropertiesSO[] hulls = Parts<HullPropertiesSO>((h, i) =>
        {
            h.Visual = Visual("hull" + i);
            // Each hull has one foil visual per foil index. Hull i places its propeller at z = -i,
            // and hull 0 has no foil support.
            h.FoilVisuals = new[] { Visual("foil a" + i), Visual("foil b" + i), Visual("foil c" + i) };
            h.PropellerPosition = new Vector3(0, 0, -i);
            h.SupportsFoils = i != 0;
        });
        PropellerPropertiesSO[] propellers = Parts<PropellerPropertiesSO>((p, i) => p.Visual = Visual("propeller" + i));
        GameObject managerObject = Root("Building manager");
        BuildingManagerSO.Instance = managerObject.AddComponent<BuildingManagerSO>();
        Set(BuildingManagerSO.Instance, "_availableProperties", new Dictionary<Category, BoatPropertiesSO[]>
        {
            [Category.Hull] = hulls, [Category.Foil] = Parts<FoilPropertiesSO>((f, i) => { }), [Category.Propeller] = propellers,
        });
        GameObject boat = new GameObject("Preview");
        BoatPreview preview = boat.AddComponent<BoatPreview>();
        Host.Step(1);

        // Lists only direct children of the preview. It reads the variable boat when called, so
        // after boat is reassigned it reads the second preview.
        string[] Shown() => boat.GetComponentsInChildren<Transform>().Where(t => t.parent == boat.transform).Select(t => t.name).ToArray();
        // By default the preview shows the last hull, that hull's third foil visual and the last
        // propeller.
        Assert.Equal(new[] { "hull2(Clone)", "foil c2(Clone)", "propeller2(Clone)" }, Shown());

        preview.ShowProperty(Category.Hull, 1);
        preview.ShowProperty(Category.Propeller, 0);
        Assert.Equal(new[] { "hull1(Clone)", "foil c1(Clone)", "propeller0(Clone)" }, Shown());
        // The propeller sits at hull 1's PropellerPosition, (0, 0, -1).
        Assert.Equal(new Vector3(0, 0, -1), boat.transform.Find("propeller0(Clone)").localPosition);

        preview.ShowProperty(Category.Hull, 0);
        // Hull 0 does not support foils, so the foil visual is removed, and choosing a foil leaves
        // it hidden.
        Assert.Equal(new[] { "hull0(Clone)", "propeller0(Clone)" }, Shown());
        preview.ShowProperty(Category.Foil, 0);
        Assert.Equal(new[] { "hull0(Clone)", "propeller0(Clone)" }, Shown());

        // Fewer foils and propellers on offer than hulls: the preview shows the last of each.
        Set(BuildingManagerSO.Instance, "_availableProperties", new Dictionary<Category, BoatPropertiesSO[]>
        {
            [Category.Hull] = hulls, [Category.Foil] = Parts<FoilPropertiesSO>((f, i) => { })[1..], [Category.Propeller] = propellers[..1],
        });
        // A new preview picks up the reduced lists. Two foils and one propeller are now on offer,
        // so the last propeller is propeller0.
        boat = new GameObject("Preview 2");
        boat.AddComponent<BoatPreview>();
        Host.Step(1);
        Assert.Equal(new[] { "hull2(Clone)", "foil c2(Clone)", "propeller0(Clone)" }, Shown());
    }
}
