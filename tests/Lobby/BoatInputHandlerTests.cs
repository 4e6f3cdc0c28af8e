/*
 * Drives a boat through key presses and checks the effects on its motor and cameras. The boat is
 * built inactive from a rigidbody, battery, photon view, configuration and a child motor; the
 * motor's config and rigidbody, the boat's motor and both virtual cameras are linked by hand
 * before activation. The test then presses keys step by step and asserts on throttle, throttle
 * lock, steering, camera switching and the menu event.
 */
using Cinemachine;
using Photon.Pun;
using StandIn;
using UnityEngine;
using Xunit;

public class BoatInputHandlerTests : SceneTest
{
    [Fact]
    public void KeysDriveTheMotorLockTheThrottleLookBackAndAskForTheMenu()
    {
        // Root keeps the boat inactive until all references are set.
        GameObject boatObject = Root("Boat");
        boatObject.AddComponent<Rigidbody>();
        boatObject.AddComponent<Battery>();
        boatObject.AddComponent<PhotonView>();
        BoatConfiguration config = boatObject.AddComponent<BoatConfiguration>();
        Boat boat = boatObject.AddComponent<Boat>();
        GameObject motorObject = Child(boatObject, "motor");
        motorObject.AddComponent<PhotonView>();
        Motor motor = motorObject.AddComponent<Motor>();
        Set(motor, "_config", config);
        Set(motor, "_rigidbody", boatObject.GetComponent<Rigidbody>());
        Set(boat, "_motor", motor);
        BoatInputHandler input = boatObject.AddComponent<BoatInputHandler>();
        CinemachineVirtualCamera main = Child<CinemachineVirtualCamera>(boatObject), back = Child<CinemachineVirtualCamera>(boatObject);
        back.gameObject.SetActive(false);
        Set(input, "_mainCamera", main);
        Set(input, "_backCamera", back);
        int menus = 0;
        // ShowMenuEvent is static, so this counter sees every raise of it during the test.
        BoatInputHandler.ShowMenuEvent += () => menus++;
        boatObject.SetActive(true);
        Host.Step(2);

        // While input is disabled, holding W leaves the throttle at 0.5.
        Host.PressInputKey("w");
        Host.Step(60);
        Assert.Equal(0.5f, motor.Throttle, 3);

        // Once input is enabled, W drives the throttle to full within a second of steps.
        input.IsInputEnabled = true;
        Host.Step(60);
        Assert.Equal(1f, motor.Throttle, 3);

        // Space locks the throttle while S is held for 15 steps. The value left, between 0.7 and
        // 0.8, then holds unchanged after all keys are released.
        Host.PressInputKey("space");
        Host.ReleaseInputKey("w");
        Host.PressInputKey("s");
        Host.Step(15);
        Host.ReleaseInputKey("s");
        Host.ReleaseInputKey("space");
        Host.Step(1);
        float cruise = motor.Throttle;
        Host.Step(60);
        Assert.True(input.IsLocked);
        Assert.InRange(cruise, 0.7f, 0.8f);
        Assert.Equal(cruise, motor.Throttle);

        // D moves the motor angle scale below 0.5, and after release it returns to 0.5 over 600
        // steps.
        Host.PressInputKey("d");
        Host.Step(30);
        Assert.True(motor.AngleScale < 0.5f);
        Host.ReleaseInputKey("d");
        Host.Step(600);
        Assert.Equal(0.5f, motor.AngleScale, 2);

        // B shows the back camera only while it is held.
        Host.PressInputKey("b");
        Host.Step(1);
        Assert.True(back.gameObject.activeSelf);
        Assert.False(main.gameObject.activeSelf);
        Host.ReleaseInputKey("b");
        Host.Step(1);
        Assert.True(main.gameObject.activeSelf);

        // Escape raises the menu event once.
        Host.PressInputKey("escape");
        Host.Step(1);
        Assert.Equal(1, menus);
    }
}
