/*
 * Builds a boat by hand from the components its Boat needs, wires the motor's private fields and
 * attaches the input-actions handler instead of BoatInputHandler. It then steps the host with the
 * "w" key held and checks that the throttle stays at 0.5 until IsInputEnabled is set, after which
 * it reaches 1.
 */
using Photon.Pun;
using StandIn;
using UnityEngine;
using Xunit;

public class BoatInputActionsTests : RaceTest
{
    // A boat prefab carrying the input-actions handler instead of BoatInputHandler, offline.
    [Fact]
    public void KeysDriveTheMotorOnceInputIsEnabled()
    {
        GameObject boat = Go();
        // The boat stays inactive while components are added and fields set, so nothing on it is
        // enabled before the wiring below is complete.
        boat.SetActive(false);
        foreach (System.Type t in new[] { typeof(Rigidbody), typeof(Battery), typeof(PhotonView), typeof(BoatConfiguration), typeof(Boat) })
        {
            boat.AddComponent(t);
        }
        Motor motor = Go(boat.transform).AddComponent<Motor>();
        // Set returns the object it was given, so one motor takes both its configuration and the
        // boat's Rigidbody in a single chained call.
        Set(Set(motor, "_config", boat.GetComponent<BoatConfiguration>()), "_rigidbody", boat.GetComponent<Rigidbody>());
        Set(boat.GetComponent<Boat>(), "_motor", motor);
        BoatInputActionsHandler input = boat.AddComponent<BoatInputActionsHandler>();
        boat.SetActive(true);
        Host.Step(2);

        Host.PressInputKey("w");
        Host.Step(60);
        Assert.Equal(0.5f, motor.Throttle, 3);
        input.IsInputEnabled = true;
        Host.Step(60);
        Assert.Equal(1f, motor.Throttle, 3);

        Host.PressInputKey("d");
        Host.Step(30);
        // Holding "d" with input enabled must push AngleScale under 0.5 within 30 steps.
        Assert.True(motor.AngleScale < 0.5f);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }
}
