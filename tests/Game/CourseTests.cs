/*
 * Checks penalty areas in a Slalom race: the scene holds a HUD with no scoreboard and a
 * SlalomCourse, and the test adds a boat whose owner is set to the local player A. Its child box
 * collider is the hull the tests send trigger events with, so every penalty lands on A.
 */
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class CourseTests : FlowTest
{
    private readonly Collider _hull;

    public CourseTests()
    {
        NewLoadingScreen();
        OnlineRoom(new[] { "Slalom" }, "B");
        RaceScene("Slalom", null, () => NewHud(null));
        new GameObject("Course").AddComponent<SlalomCourse>();
        GameObject boat = new GameObject("Boat");
        boat.AddComponent<PhotonView>();
        boat.AddComponent<BoatOwnerProperties>().InitializeLocal(Player("A"));
        _hull = new GameObject("Hull").AddComponent<BoxCollider>();
        _hull.transform.SetParent(boat.transform);
    }

    [Fact]
    public void PenaltyAreaAddsFiveSecondsOncePerEntry()
    {
        GameObject area = new GameObject("Buoy").AddComponent<PenaltyArea>().gameObject;

        Host.SendTriggerEnter(area, _hull);
        // A second enter without an exit between them must not add a second penalty.
        Host.SendTriggerEnter(area, _hull);
        Assert.Equal(5, Player("A").GetPenalty());
        Assert.Equal("+5s", Get<TMP_Text>(HUD.Instance.StopWatch, "_penaltyDisplay").text);

        // Leaving and entering again counts as a new entry, so the total goes from 5 to 10.
        Host.SendTriggerExit(area, _hull);
        Host.SendTriggerEnter(area, _hull);
        Assert.Equal(10, Player("A").GetPenalty());
    }

    [Fact]
    public void NoPenaltyAfterTheFinish()
    {
        GameObject area = new GameObject("Buoy").AddComponent<PenaltyArea>().gameObject;
        // Once A is marked finished, entering the area leaves the penalty at 0.
        Player("A").SetFinished(true);

        Host.SendTriggerEnter(area, _hull);

        Assert.Equal(0, Player("A").GetPenalty());
    }
}
