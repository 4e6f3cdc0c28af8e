/*
 * Tests for input controls: the free-look camera, a spring-back throttle slider, the touch
 * joystick and the single-player start place cap. Each test builds its objects by hand, sets
 * private serialized fields, and drives input through Host. It then checks the values the controls
 * report or the places players end up with.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ControlsTests : InterfaceTest
{
    [Fact]
    public void CameraOrbitsOnlyWhileHeld()
    {
        new GameObject("Camera").AddComponent<FreeLookCameraController>();
        Host.Step(1);
        // Mouse X feeds the camera only while Fire1 is held. Other axes such as Vertical pass
        // through at all times.
        Host.SetAxis("Mouse X", 0.4f);
        Host.SetAxis("Vertical", 0.7f);

        Assert.Equal(0, Cinemachine.CinemachineCore.GetInputAxis("Mouse X"));
        Assert.Equal(0.7f, Cinemachine.CinemachineCore.GetInputAxis("Vertical"));
        Host.SetAxis("Fire1", 1);
        Assert.Equal(0.4f, Cinemachine.CinemachineCore.GetInputAxis("Mouse X"));
    }

    [Fact]
    public void TouchSliderSpringsBack()
    {
        GameObject go = new GameObject("Throttle");
        Slider slider = go.AddComponent<Slider>();
        // _resetValue is the value the slider returns to once a drag ends.
        Set(go.AddComponent<TouchInputSlider>(), "_resetValue", 0.5f);
        Host.Slide(slider, 0.9f);

        Host.EndDrag(go);

        Assert.Equal(0.5f, slider.value);
    }

    [Fact]
    public void JoystickFollowsFingerToRim()
    {
        GameObject holder = new GameObject("Spectator controls");
        holder.SetActive(false);
        // The 200 by 200 joystick gives a 100-unit radius, and that radius scales knob offsets to
        // the -1..1 range.
        RectTransform joystick = Ui<RectTransform>("Joystick", holder), knob = Ui<RectTransform>("Knob", joystick.gameObject);
        joystick.sizeDelta = new Vector2(200, 200);
        holder.transform.position = new Vector3(100, 100, 0);
        TouchJoystick stick = holder.AddComponent<TouchJoystick>();
        Set(stick, "_joystick", joystick);
        Set(stick, "_knob", knob);
        List<Vector2> values = new List<Vector2>();
        stick.OnValueChanged.AddListener(values.Add);
        // Fields are set while the holder is inactive, so the joystick reads them when it first
        // wakes.
        holder.SetActive(true);

        // Touch 1 is far outside the joystick and must be ignored. Touch 2 starts inside it and
        // takes control.
        Host.TouchDown(1, new Vector2(500, 500));
        Host.TouchDown(2, new Vector2(120, 100));
        Host.Step(1);
        Host.TouchMove(1, new Vector2(510, 500));
        // The offset is measured from the joystick's centre at (100, 100), not from the touch
        // start. So 150 - 100 = 50 gives 0.5.
        Host.TouchMove(2, new Vector2(150, 100));
        Host.Step(1);
        // A move of 300 up is clamped to the rim: the value is (0, 1) and the knob sits at (0,
        // 100).
        Host.TouchMove(2, new Vector2(100, 400));
        Host.Step(1);
        Assert.Equal(new Vector2(0, 100), knob.anchoredPosition);
        Host.TouchUp(2);
        Host.Step(1);

        // The first zero comes from the touch going down, and the last zero from lifting the
        // finger.
        Assert.Equal(new[] { Vector2.zero, new Vector2(0.5f, 0), new Vector2(0, 1), Vector2.zero }, values);
        Assert.Equal(Vector2.zero, knob.anchoredPosition);

        // After moving the joystick 50 to the right, a touch at (150, 100) moved 50 up puts the
        // knob at (0, 50).
        joystick.anchoredPosition = new Vector2(50, 0);
        Host.TouchDown(3, new Vector2(150, 100));
        Host.Step(1);
        Host.TouchMove(3, new Vector2(150, 150));
        Host.Step(1);
        Assert.Equal(new Vector2(0, 50), knob.anchoredPosition);
    }

    [Fact]
    public void SinglePlayerStartPlaceCapped()
    {
        // This is a single-player race with five bots. Bots hold places 0 to 3 and 5, and the
        // local player holds 4.
        Race(null, "A", "B", "C", "D", "E");
        List<Bot> bots = PlayerUtility.GetBots();
        for (int i = 0; i < 5; i++)
        {
            bots[i].SetPlace(i < 4 ? i : 5);
        }
        PlayerUtility.GetLocalPlayer().SetPlace(4);

        // Adding the modifier caps the local player at place 3. The bot that held 3 moves to the
        // local player's old place 4.
        new GameObject("Course").AddComponent<SlalomPlayerPlaceModifier>();

        Assert.Equal(3, PlayerUtility.GetLocalPlayer().GetPlace());
        Assert.Equal(new[] { 0, 1, 2, 4, 5 }, bots.ConvertAll(b => b.GetPlace()));
    }
}
