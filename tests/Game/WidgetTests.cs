/*
 * Tests for small race and menu widgets: the time-limit and race-type labels, the race tutorial
 * popup, offline boat spawning, and a paging scroll view. Each test builds only the objects it
 * needs, with serialized fields set through NewObject or Set before they wake. It then advances
 * frames with Host.Step and checks text, positions or button states.
 */
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetTests : FlowTest
{
    [Fact]
    public void RaceLabelsShowTheLimitAndTypeAndTheTutorialPopsUpForFourSeconds()
    {
        OnlineRoom(new[] { "Slalom" });
        TMP_Text limit = NewText(), type = NewText();
        HideableSidePanel popup = null;
        RaceScene("Slalom", null, () =>
        {
            // A limit of 90.5 s should display as "01:30:50": one minute, 30 seconds and 50
            // hundredths.
            NewObject<SlalomCourse>("Course", ("_timeLimit", 90.5f));
            NewObject<TimeLimitIndicator>("Limit", ("_timeDisplay", limit));
            NewObject<RaceTypeIndicator>("Type", ("_raceTypeText", type), ("_raceTypeImage", new GameObject().AddComponent<Image>()));
            popup = NewObject<HideableSidePanel>("Popup", ("_startHidden", true));
            // The popup is parented under a tutorial that only shows for Slalom courses, which
            // matches this race.
            popup.transform.SetParent(NewObject<RaceTutorial>("Tutorial", ("_showIfType", CourseType.Slalom)).transform);
        });
        Host.Step(2);
        Assert.Equal("01:30:50", limit.text);
        Assert.Equal("Slalom", type.text);
        // The popup is open two steps in and closed again after about four more seconds of steps.
        Assert.False(Get<bool>(popup, "_isHidden"));
        Host.Step(60 * 4 + 5);
        Assert.True(Get<bool>(popup, "_isHidden"));
    }

    [Fact]
    public void OfflineTheBoatSpawnsAtThePlayersPlaceForThatPlayer()
    {
        // Offline mode lets Photon create a room locally so that the spawner can instantiate the
        // boat without a server.
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom("Offline", new RoomOptions());
        Host.Step(1);
        NewObject<PlayerUtility>("Players");
        // The local player is given place 1, so the boat should use the second spawn point.
        PlayerUtility.GetLocalPlayer().SetPlace(1);
        GameObject boat = Host.CreatePrefab("Boat");
        boat.AddComponent<PhotonView>();
        boat.AddComponent<BoatOwnerProperties>();
        Host.AddPhotonPrefab(boat);
        SpawnData data = ScriptableObject.CreateInstance<SpawnData>();
        data.legacyPlayerPrefab = boat;
        PlayerSpawner spawner = NewObject<PlayerSpawner>("Spawner", ("_spawnData", data));
        // Two spawn points at x = 0 and x = 1. RefreshPoints is needed so the spawner picks up
        // these new children.
        for (int i = 0; i < 2; i++)
        {
            new GameObject("Point").transform.SetParent(spawner.transform);
            spawner.transform.GetChild(i).position = Vector3.right * i;
        }

        spawner.RefreshPoints();
        spawner.SpawnPlayers();
        Host.Step(1);

        BoatOwnerProperties spawned = Object.FindObjectOfType<BoatOwnerProperties>();
        // Place 1 lands on the point at Vector3.right, and the boat's owner is the local player.
        Assert.Equal(Vector3.right, spawned.transform.position);
        Assert.Same(PlayerUtility.GetLocalPlayer(), spawned.Owner);
    }

    [Fact]
    public void SteppingScrollMovesAPageAtATimeAndStopsAtTheEnds()
    {
        GameObject view = new GameObject("View");
        // The view stays inactive until its fields are set, so the scroll component reads them
        // when it first wakes.
        view.SetActive(false);
        view.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
        HorizontalLayoutGroup content = new GameObject("Content").AddComponent<HorizontalLayoutGroup>();
        // With a 300-wide view and spacing 10, one page step is 300 + 10 = 310.
        content.spacing = 10;
        for (int i = 0; i < 2; i++)
        {
            new GameObject("Page").AddComponent<RectTransform>().SetParent(content.transform);
        }
        Button left = new GameObject().AddComponent<Button>(), right = new GameObject().AddComponent<Button>();
        Set(Set(Set(view.AddComponent<SteppingScrollRect>(), "_content", content), "_leftButton", left), "_rightButton", right);
        view.SetActive(true);
        Host.Step(2);
        // At the first page there is nothing to the left, so the left button starts disabled.
        Assert.False(left.interactable);

        Host.Click(right);
        // 70 steps let the slide animation finish before the position is checked.
        Host.Step(70);
        // After one step right, the content sits at -310. That is the last of the two pages, so
        // the right button turns off and a further click is refused.
        Assert.Equal(-310, content.transform.localPosition.x, 2);
        Assert.False(right.interactable);
        Assert.False(Host.Click(right));
        Host.Click(left);
        Host.Step(70);
        Assert.Equal(0, content.transform.localPosition.x, 2);
    }
}
