/*
 * Drives a hand-built race boat through the frame loop and checks its floating height, motor
 * current and force, battery drain, boost, solar charging with the supercharger's draw, and foil
 * lift. NewBoat sets the BoatConfiguration numbers, wires the motor and configuration into Boat
 * and Motor and gives Floater and Foils four points each. Only then does it activate the object
 * and initialize the battery. The expected values rely on 0.02 s per frame, so 50 frames are one
 * second.
 */
using Photon.Pun;
using StandIn;
using UnityEngine;
using Xunit;

public class BoatPhysicsTests : GameTest
{
    // The race boat as its prefab holds it: body with physics parts, a motor child, four hull and four foil points.
    private static Boat NewBoat(float capacity = 1e6f, float solar = 0f, bool foils = false)
    {
        var go = new GameObject("Boat");
        // Inactive while fields are set, so the components wake only once their references exist.
        go.SetActive(false);
        go.AddComponent<PhotonView>();
        go.AddComponent<Rigidbody>().useGravity = false;
        var config = go.AddComponent<BoatConfiguration>();
        config.UpwardsForceMultiplierOfHull = 7;
        config.DepthBeforeSubmerged = 1;
        config.LinearDragMultiplierOfHull = new Vector3(10, 10, 1);
        config.AngularDragMultiplierOfHull = 1;
        config.MaxMotorForce = 1000;
        config.MaxRequiredCurrent = 100;
        config.PropulsiveEfficiency = 1;
        config.MaxRudderAngle = 30;
        config.NominalVoltage = 48;
        // The default of 1e6 is large enough that the tests which do not check running out keep
        // charge throughout.
        config.NominalCapacity = capacity;
        config.MaximumCurrent = 100;
        config.MaximumIncomingPower = solar;
        config.HasFoils = foils;
        config.Mass = 130;
        go.AddComponent<Battery>();
        go.AddComponent<BoatOwnerProperties>();
        var motorObject = new GameObject("Motor");
        motorObject.transform.SetParent(go.transform);
        var motor = motorObject.AddComponent<Motor>();
        Set(motor, "_rigidbody", go.GetComponent<Rigidbody>());
        Set(motor, "_config", config);
        var boat = go.AddComponent<Boat>();
        Set(boat, "_motor", motor);
        Set(boat, "_config", config);
        // Created here because the empty-battery test subscribes to it.
        boat.OnOutOfBatteryAndStopped = new UnityEngine.Events.UnityEvent<BoatOwnerProperties>();
        Set(go.AddComponent<Floater>(), "_floatingPoints", Points(go, "Float", 0f));
        var foil = go.AddComponent<Foils>();
        // Foil points sit 0.5 below the hull's floating points.
        Set(foil, "_foils", Points(go, "Foil", -0.5f));
        foil.enabled = foils;
        Set(go.AddComponent<Supercharger>(), "_virtualCamera", new GameObject("Camera").AddComponent<Cinemachine.CinemachineVirtualCamera>());
        go.SetActive(true);
        go.GetComponent<Battery>().Initialize();
        return boat;
    }

    /// <summary>
    /// Four points at the corners of a 1 × 3 rectangle at height y: i = 0 gives (-0.5, y, -1.5), 1
    /// gives (0.5, y, -1.5), 2 gives (-0.5, y, 1.5), 3 gives (0.5, y, 1.5).
    /// </summary>
    internal static FloatingPoint[] Points(GameObject boat, string name, float y)
    {
        var points = new FloatingPoint[4];
        for (int i = 0; i < 4; i++)
        {
            points[i] = new GameObject(name + i).AddComponent<FloatingPoint>();
            points[i].transform.SetParent(boat.transform);
            points[i].transform.localPosition = new Vector3(i % 2 == 0 ? -0.5f : 0.5f, y, i < 2 ? -1.5f : 1.5f);
        }
        return points;
    }

    [Fact]
    public void BoatWaitsASecondThenFloatsAtTheWaveManagersSurface()
    {
        // Water surface at height 2; the boat starts half a unit above it.
        new GameObject("Water").AddComponent<WaveManager>().transform.position = new Vector3(0, 2, 0);
        var boat = NewBoat();
        boat.transform.position = new Vector3(0, 2.5f, 0);
        boat.Motor.SetThrottle(0.5f);
        Host.Step(50);
        // After 50 frames (one second) the boat is still at its start height.
        Assert.Equal(2.5f, boat.transform.position.y);
        Host.Step(900);
        // Buoyancy 7 × submersion balances gravity at 1/7 of the submersion depth below the surface.
        Assert.InRange(boat.transform.position.y, 2f - 1f / 7f - 0.02f, 2f - 1f / 7f + 0.02f);
        // The battery is still full although the throttle was set.
        Assert.Equal(1e6f, boat.Battery.RemainingCapacity);
    }

    [Fact]
    public void ThrottleDrivesTheBoatWithTheCurrentTheBatteryAllows()
    {
        var boat = NewBoat();
        // Turned 180° so the checks rely on local velocity rather than world z.
        boat.transform.rotation = Quaternion.Euler(0, 180, 0);
        var config = boat.GetComponent<BoatConfiguration>();
        // MaximumCurrent 50 is below MaxRequiredCurrent 100, so the asserts expect 50 A, a force
        // of 1000 × 50/100 = 500, and Fx of 500 × 0.8 = 400.
        config.MaximumCurrent = 50;
        config.PropulsiveEfficiency = 0.8f;
        boat.Motor.SetThrottle(1);
        Host.Step(300);
        Assert.Equal(50, boat.Motor.Current);
        Assert.Equal(500, boat.Motor.Force, 3);
        Assert.Equal(400, boat.Motor.Fx, 3);
        Assert.True(boat.LocalVelocity.z > 1);
        // 50 A at 48 V for 0.02 s per step.
        float used = 1e6f - boat.Battery.RemainingCapacity;
        Assert.True(used > 0);
        Assert.Equal(0, used % 48f, 1);

        // A boost pushes the boat on along its heading.
        var charger = Set(boat.GetComponent<Supercharger>(), "_initialBoostForce", new Vector3(0, 0, 10000));
        // Speed before the boost; three frames later it must be at least 0.5 higher.
        float speed = boat.LocalVelocity.z;
        Assert.True(charger.UseCharge());
        Host.Step(3);
        Assert.True(boat.LocalVelocity.z > speed + 0.5f);

        boat.Motor.SetThrottle(0);
        Host.Step(600);
        // With throttle 0 the asserted force is -500, the negative of the full-throttle force, and
        // the boat ends up moving backwards.
        Assert.Equal(-500, boat.Motor.Force, 3);
        Assert.True(boat.LocalVelocity.z < -1);
    }

    [Fact]
    public void EmptyBatteryStopsTheMotorAndReportsTheStoppedBoatOnce()
    {
        // At up to 100 A and 48 V, 500 J lasts about five frames (96 J each), well inside the 120
        // stepped.
        var boat = NewBoat(capacity: 500);
        int reported = 0;
        boat.OnOutOfBatteryAndStopped.AddListener(owner => reported++);
        boat.Motor.SetThrottle(1);
        Host.Step(120);
        Assert.True(boat.Battery.Recharging);
        Assert.Equal(0, boat.Motor.Current);
        Assert.Equal(0, boat.Motor.Fx);
        Assert.Equal(1, reported);
        Assert.False(boat.Battery.enabled);
        // No audio manager exists in this scene, so stopping logs this warning.
        Assert.Contains("[Warning] Audiomanager instance is not available.", Host.LogLines);
        // The boat stays stopped, and the event is not raised again.
        Host.Step(120);
        Assert.Equal(1, reported);
    }

    [Fact]
    public void SunChargesTheBatteryAndTheSuperchargerDrawsWhatIsLeftAboveItsReserve()
    {
        // A sun at half strength scales the incoming power.
        Set(new GameObject("Sun").AddComponent<Sun>(), "_strength", 0.5f);
        var go = new GameObject("Boat");
        go.AddComponent<Rigidbody>();
        var config = go.AddComponent<BoatConfiguration>();
        config.NominalCapacity = 10000;
        config.MaximumIncomingPower = 1000;
        var battery = go.AddComponent<Battery>();
        battery.Initialize();
        // The whole request is met (1), taking 5000 off the 10000 capacity.
        Assert.Equal(1, battery.TryDischargePower(5000, 0.1f, 100));
        Assert.Equal(5000, battery.RemainingCapacity);
        Host.Step(60);
        // 1000 W × 0.5 sun for 0.02 s per step: 10 J a step.
        float charged = battery.RemainingCapacity - 5000;
        Assert.True(charged > 0);
        Assert.Equal(0, charged % 10f, 1);
        // 1000 is the reserve kept back: a 9000 request gets left/9000 of what it asked, the
        // battery drops to 1000, and a further request gets 0.
        float left = battery.RemainingCapacity - 1000;
        Assert.Equal(left / 9000f, battery.TryDischargePower(9000, 0.1f, 100), 4);
        Assert.Equal(1000, battery.RemainingCapacity, 2);
        Assert.Equal(0, battery.TryDischargePower(9000, 0.1f, 100));
        // 1200 frames at 10 J is 12000 J, more than the 9000 missing, so the charge stops at
        // NominalCapacity.
        Host.Step(1200);
        Assert.Equal(10000, battery.RemainingCapacity);
    }

    [Fact]
    public void FoilsLiftTheOwnedBoatOnlyAboveTheirLiftingSpeed()
    {
        // Both boats have foils and full throttle; only the slow one gets a SpeedBeforeLifting of
        // 1000, out of its reach.
        Boat slow = NewBoat(foils: true), fast = NewBoat(foils: true);
        foreach (var boat in new[] { slow, fast })
        {
            var config = boat.GetComponent<BoatConfiguration>();
            config.UpwardsForceMultiplierOfFoils = 3;
            config.LinearDragMultiplierOfFoils = new Vector3(1, 1, 0.1f);
            config.SpeedAtFullProtrusion = 10;
            // Each boat gets a local owner.
            boat.GetComponent<BoatOwnerProperties>().InitializeLocal(new MockPlayer());
            boat.Motor.SetThrottle(1);
        }
        slow.GetComponent<BoatConfiguration>().SpeedBeforeLifting = 1000;
        Host.Step(600);
        // The slow boat still moves, so its lower height comes from missing lift, not from
        // standing still.
        Assert.True(slow.LocalVelocity.z > 2);
        Assert.True(fast.transform.position.y > slow.transform.position.y + 0.1f);
    }
}
