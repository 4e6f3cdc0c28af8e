/*
 * Runs an offline one-player race built from plain components to check touch driving, the
 * supercharger, wave effects, course results, spectator moves and warps, debug keys and small UI
 * helpers. Race creates the room with its course list, the player utilities, the result tracker
 * and the HUD. It registers a boat prefab and adds the gates, the course, the spawner and the
 * starter, then after 40 steps caches the local boat and initializes its battery. Fill and Add
 * create the unset object references, and the tests drive the race through the HUD's touch handler
 * or the course.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceControlsTests : GameTest
{
    /// <summary>
    /// Set by Race: the local spawned boat, the HUD's touch handler, the boost button and the three
    /// course gates.
    /// </summary>
    private Boat _boat;
    private TouchInputHandler _touch;
    private SuperchargerButton _boost;
    private List<Checkpoint> _gates;

    /// <summary>
    /// Handles null private instance fields that are declared by a type outside any namespace and
    /// whose type is GameObject or a component type from a namespaced library. Each such field gets
    /// a new object named after the field, a Transform field gets that object's transform, and a
    /// TMP_Text field gets a TextMeshProUGUI because the abstract type can't be added. Fields
    /// already set, and fields whose type is declared outside any namespace, are left alone.
    /// </summary>
    private static T Fill<T>(T c) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            Type k = f.FieldType;
            if (f.GetValue(c) == null && f.DeclaringType.Namespace == null && k.Namespace != null && (k == typeof(GameObject) || typeof(Component).IsAssignableFrom(k)))
            {
                GameObject go = new GameObject(f.Name);
                f.SetValue(c, k == typeof(GameObject) ? go : k == typeof(Transform) ? go.transform : go.AddComponent(k == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : k));
            }
        }
        return c;
    }

    /// <summary>
    /// Creates T on an inactive child of parent, or at the root when parent is null. It sets the
    /// given private fields, fills the remaining references and only then activates the object, so
    /// activation code runs with every reference in place.
    /// </summary>
    private static T Add<T>(Component parent, params (string, object)[] fields) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(parent?.transform);
        T c = go.AddComponent<T>();
        foreach ((string f, object v) in fields)
        {
            Set(c, f, v);
        }
        Fill(c).gameObject.SetActive(true);
        return c;
    }

    private void Race<TCourse>(params string[] courses) where TCourse : Course
    {
        // The host steps once after connecting and once after creating the room, and the local
        // player is set up as a player with flag 0 before the second step.
        PhotonNetwork.ConnectUsingSettings();
        Host.Step(1);
        PhotonNetwork.CreateRoom("race", new RoomOptions { CustomRoomProperties = new Hashtable { { "Courses", courses }, { "StartingPlayerCount", 1 } } });
        PhotonNetwork.LocalPlayer.SetToPlayer();
        PhotonNetwork.LocalPlayer.SetFlag(0);
        Host.Step(1);
        Add<PlayerUtility>(null);
        PlayerUtility.GetLocalPlayer().SetPlace(0);
        Add<PlayerSynchronizer>(null);
        PointTable table = ScriptableObject.CreateInstance<PointTable>();
        // The slalom test expects 10 points for its single finisher, the first entry of this
        // table.
        table.points = new[] { 10, 5 };
        Add<ResultTracker>(null, ("_multiplayerPointTable", table));
        HUD hud = Add<HUD>(null, ("_scoreboard", Add<Scoreboard>(null, ("_itemPrefab", Fill(Host.CreatePrefab("Row").AddComponent<ScoreboardItem>())))));
        Set(hud, "_stopWatch", Add<Stopwatch>(hud));
        _touch = Add<TouchInputHandler>(hud);
        _boost = Add<SuperchargerButton>(hud, ("_inputHandler", _touch));

        GameObject boat = Host.CreatePrefab("Boat");
        Rigidbody body = boat.AddComponent<Rigidbody>();
        BoatConfiguration config = boat.AddComponent<BoatConfiguration>();
        // A capacity of 3e6 is used because the touch test expects 2e6 left after one boost.
        config.NominalCapacity = 3e6f;
        foreach (Type t in new[] { typeof(Battery), typeof(PhotonView), typeof(BoatOwnerProperties), typeof(BoatInputHandler), typeof(WaveSplashEffect), typeof(WaveTrailEffect) })
        {
            Fill(boat.AddComponent(t));
        }
        // The motor is created as a child of the boat, with its rigidbody and configuration set
        // before it is activated.
        Set(boat.AddComponent<Boat>(), "_motor", Add<Motor>(boat.transform, ("_rigidbody", body), ("_config", config)));
        Set(boat.GetComponent<BoatInputHandler>(), "_supercharger", Fill(boat.AddComponent<Supercharger>()));
        Fill(boat.AddComponent<PlayerManager>());
        Add<BoxCollider>(boat.transform);
        // The boat is registered with the host as a Photon prefab and referenced by the spawn
        // data, so the boat can be spawned during the 40 steps below.
        Host.AddPhotonPrefab(boat);
        SpawnData spawn = ScriptableObject.CreateInstance<SpawnData>();
        spawn.legacyPlayerPrefab = boat;
        _gates = new List<Checkpoint> { Add<Checkpoint>(null), Add<Checkpoint>(null), Add<Checkpoint>(null) };
        Add<TCourse>(null, ("_checkpoints", _gates), ("_playerSpawner", Add<PlayerSpawner>(null, ("_spawnData", spawn))));
        Add<RaceStarter>(null).gameObject.AddComponent<GameManager>();
        Host.Step(40);
        // The boat is found through PlayerManager.LocalPlayerInstance after those steps.
        _boat = PlayerManager.LocalPlayerInstance.GetComponent<Boat>();
        _boat.Battery.Initialize();
    }

    /// <summary>
    /// Starts the race through the RaceStarter that shares the GameManager's object.
    /// </summary>
    private static void StartRace() => GameManager.Instance.GetComponent<RaceStarter>().StartRace();

    [Fact]
    public void TouchDrivesAndBoostsTheBoat()
    {
        Race<SpeedRecordCourse>();
        GameObject path = Get<GameObject>(Add<GuideArrowObject>(null), "_path");
        Slider throttle = Add<TouchInputSlider>(null).GetComponent<Slider>();
        throttle.onValueChanged.AddListener(_touch.OnMotorPowerChanged);
        Button button = Get<Button>(_boost, "_button");
        Assert.False(_touch.OnSuperchargerUsed());

        StartRace();
        Host.Slide(throttle, 1);
        _touch.OnMotorAngleChanged(1);
        _touch.OnGuideArrowToggled();
        Host.Step(60);
        Motor motor = _boat.Motor;
        // Throttle follows the slider at 1, while the motor's angle scale is expected to stay 0
        // despite the angle input of 1.
        Assert.Equal(new[] { 1f, 0 }, new[] { motor.Throttle, motor.AngleScale });
        Assert.True(button.interactable && !path.activeSelf);

        Assert.True(Host.Click(button));
        Host.Step(60);
        var camera = Get<CinemachineVirtualCamera>(_boat.GetComponent<Supercharger>(), "_virtualCamera");
        // After the boost the expected values are extra force 1.3, field of view 50 and 2e6 of the
        // 3e6 capacity left. The button is then disabled and the touch handler no longer reports a
        // boost.
        Assert.Equal(new[] { 1.3f, 50, 2e6f }, new[] { motor.ExtraForce, camera.m_Lens.FieldOfView, _boat.Battery.RemainingCapacity });
        Assert.False(button.interactable || _touch.OnSuperchargerUsed());
        Host.EndDrag(throttle.gameObject);
        Host.Step(182);
        // After the throttle is released and 182 steps pass, force and field of view are back to 1
        // and 40, the throttle is 0.5, and the button is usable again.
        Assert.Equal(new[] { 1, 40, 0.5f }, new[] { motor.ExtraForce, camera.m_Lens.FieldOfView, motor.Throttle });
        Assert.True(button.interactable);

        // Lowering the capacity to 1e6 disables the button, yet the boat's own input handler still
        // reports a boost. That boost holds force at 1.3 through 210 steps and ends within the
        // next 12.
        Set(_boat.Battery, "_capacity", 1e6f);
        Host.Step(1);
        Assert.False(button.interactable);
        Assert.True(_boat.InputHandler.OnSuperchargerUsed());
        Host.Step(210);
        Assert.Equal(1.3f, motor.ExtraForce);
        Host.Step(12);
        Assert.Equal(1, motor.ExtraForce);
        Assert.False(_boat.InputHandler.OnSuperchargerUsed());
    }

    /// <summary>
    /// Reads the size-over-lifetime curve multiplier through its private field.
    /// </summary>
    private static float Size(ParticleSystem p) => Get<float>(p.sizeOverLifetime.size, "m_CurveMultiplier");

    [Fact]
    public void WavesFollowSpeedAndThrottle()
    {
        Race<SpeedRecordCourse>();
        var splash = Get<ParticleSystem>(_boat.GetComponent<WaveSplashEffect>(), "_particles");
        var trail = Get<ParticleSystem>(_boat.GetComponent<WaveTrailEffect>(), "_particles");
        Rigidbody other = Add<Rigidbody>(null);
        other.gameObject.AddComponent<Battery>();
        other.gameObject.AddComponent<Boat>();
        var wake = Get<ParticleSystem>(Fill(other.gameObject.AddComponent<WaveTrailEffect>()), "_particles");
        StartRace();
        _touch.OnMotorPowerChanged(1);
        // With the own boat at 1.5 and a second boat at 8, the expected values are splash 0.5,
        // trail 0.9, and wake 0.25 with a start lifetime of 0.5. Stopping the own boat stops the
        // splash within 10 steps.
        _boat.RigidBody.velocity = new Vector3(0, 0, 1.5f);
        other.velocity = new Vector3(0, 0, 8);
        Host.Step(60);
        Assert.True(splash.isPlaying && trail.isPlaying && wake.isPlaying);
        Assert.Equal(new[] { 0.5f, 0.9f, 0.25f, 0.5f }, new[] { Size(splash), Size(trail), Size(wake), Get<float>(wake.main.startLifetime, "m_Constant") });
        _boat.RigidBody.velocity = Vector3.zero;
        Host.Step(10);
        Assert.False(splash.isPlaying);
    }

    /// <summary>
    /// Starts the race and sends the boat's collider into each listed gate, two steps apart. It
    /// then expects input disabled, rank 0 and exactly one result for the current course, and
    /// returns that result.
    /// </summary>
    private PlayerResult Cross(params int[] gates)
    {
        StartRace();
        foreach (int g in gates)
        {
            Host.SendTriggerEnter(_gates[g].gameObject, _boat.GetComponentInChildren<Collider>());
            Host.Step(2);
        }
        Assert.False(_boat.InputHandler.IsInputEnabled);
        Assert.Equal(0, PlayerUtility.GetLocalPlayer().GetRank());
        return Assert.Single(ResultTracker.Instance.GetResults(GameManager.CourseName));
    }

    [Fact]
    public void SpeedRecordEndsWithTopSpeedAndNoPointsInASeries()
    {
        // A velocity of 10 is expected to give a top speed of 36, which is 10 × 3.6. Only gates 1
        // and 2 are crossed, and in this two-course series the result carries 0 points.
        Race<SpeedRecordCourse>("Speed record", "Slalom");
        _boat.RigidBody.velocity = new Vector3(0, 0, 10);
        Host.Step(2);

        PlayerResult result = Cross(1, 2);

        Assert.Equal(36, result.MaxSpeed);
        Assert.Equal(0, result.Points);
    }

    [Fact]
    public void SlalomEndsWithTimeAndPenalty()
    {
        Race<SlalomCourse>("Slalom");
        // A stopwatch count of 12.5 plus a penalty of 5 gives a time of 17.5.
        Set(HUD.Instance.StopWatch, "_counter", 12.5);
        PlayerUtility.GetLocalPlayer().SetPenalty(5);

        PlayerResult result = Cross(0, 1, 2);

        Assert.Equal(17.5, result.Time);
        Assert.Equal(10, result.Points);
    }

    [Fact]
    public void TouchMovesAndWarpsTheSpectator()
    {
        Race<SpeedRecordCourse>();
        // With a course offset of (100, 0, 0) and two courses, only the first two of three warp
        // buttons are expected to be usable, and warping to 1 puts the spectator at x 100.
        Set(Course.Instance.gameObject.AddComponent<SpectatorWarpHelper>(), "_courseOffset", new Vector3(100, 0, 0)).SetCourseCount(2);
        Button[] warps = { Add<Button>(null), Add<Button>(null), Add<Button>(null) };
        Set(_touch, "_warpButtons", warps);
        PlayerUtility.GetLocalPlayer().SetToSpectator();
        new GameObject("Safety collider").AddComponent<BoxCollider>().size = new Vector3(500, 50, 500);
        var camera = Add<CinemachineTransposer>(null).gameObject.AddComponent<CinemachineVirtualCamera>();
        var info = Fill(Host.CreatePrefab("Info").AddComponent<PlayerInfoDisplay>());
        GameObject go = new GameObject("Spectator");
        // The spectator stays inactive until its camera and info prefab are set and the camera is
        // parented under it.
        go.SetActive(false);
        go.AddComponent<Rigidbody>().useGravity = false;
        Set(Set(go.AddComponent<Spectator>(), "_virtualCamera", camera), "_displayPrefab", info);
        camera.transform.SetParent(go.transform);
        go.SetActive(true);
        Host.Step(2);
        Assert.Equal(new[] { true, true, false }, Array.ConvertAll(warps, b => b.interactable && b.gameObject.activeSelf));
        _touch.Warp(1);
        Assert.Equal(100, go.transform.position.x);

        // Moving right for 30 steps takes x past 101, and looking right turns the yaw past 1.
        // Toggling the battery displays then hides the info prefab's battery image.
        _touch.OnSpectatorMove(new Vector2(1, 0));
        Host.Step(30);
        Assert.True(go.transform.position.x > 101);
        _touch.OnSpectatorLook(new Vector2(1, 0));
        Host.Step(2);
        Assert.True(go.transform.eulerAngles.y > 1);
        _touch.ToggleBattteryDisplays();
        Assert.False(Get<Image>(info, "_batteryImage").gameObject.activeSelf);
    }

    [Fact]
    public void DebugKeysAndPlayerPeek()
    {
        Race<SpeedRecordCourse>();
        GameObject canvas = new GameObject { tag = "Canvas" };
        var cameras = new List<GameObject> { new GameObject(), new GameObject() };
        Add<CameraController>(null, ("cameras", cameras));
        TMP_Text peek = Get<TMP_Text>(Add<PeekPlayerBuilds>(null), "_display");
        // Key 1 is expected to leave only the second camera on, and U to hide the Canvas-tagged
        // object. Key 7 switches back to the first camera.
        Host.PressKey(KeyCode.Alpha1);
        Host.PressKey(KeyCode.U);
        Host.Step(1);
        Assert.True(!cameras[0].activeSelf && cameras[1].activeSelf && !canvas.activeSelf);
        Host.PressKey(KeyCode.Alpha7);
        Host.Step(1);
        Assert.True(cameras[0].activeSelf && !cameras[1].activeSelf);
        // The peek display is expected to list the mode property with its Player value.
        Assert.Contains("Key: mode, value: Player", peek.text);
    }

    private static Sprite NewSprite() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

    [Fact]
    public void SpriteSwitchSlideshowAndTutorial()
    {
        // Runs without a race, with three sprites shared by the toggle and the slideshow.
        Sprite[] sprites = { NewSprite(), NewSprite(), NewSprite() };
        ToggleSpriteSwitch toggle = Add<ToggleSpriteSwitch>(null, ("_onSprite", sprites[0]), ("_isOn", true));
        Slideshow show = Add<Slideshow>(null, ("_sprites", sprites));
        Image current = Get<Image>(show, "_currentImage"), next = Get<Image>(show, "_nextImage");
        HideableSidePanel popup = Add<HideableSidePanel>(null, ("_startHidden", true));
        popup.transform.SetParent(Add<Tutorial>(null).transform);
        Host.Step(2);
        // The slideshow's first sprite is read back, and the later expectations are taken relative
        // to its index i.
        int i = Array.IndexOf(sprites, current.sprite);
        // The popup is configured to start hidden, but under the tutorial it is expected to be
        // shown by the second step.
        Assert.False(Get<bool>(popup, "_isHidden"));
        Image image = Get<Image>(toggle, "_targetImage");
        Assert.Same(sprites[0], image.sprite);
        // Turning the toggle off leaves the image with no sprite.
        toggle.SetState(false);
        Assert.Null(image.sprite);
        // After 180 steps the next image holds sprite i + 1. After 365 more steps that sprite is
        // current, sprite i + 2 is next, and the tutorial popup is hidden.
        Host.Step(60 * 3);
        Assert.Same(sprites[(i + 1) % 3], next.sprite);
        Host.Step(60 * 6 + 5);
        Assert.Same(sprites[(i + 1) % 3], current.sprite);
        Assert.Same(sprites[(i + 2) % 3], next.sprite);
        Assert.True(Get<bool>(popup, "_isHidden"));
    }
}
