/*
 * Tests drive a spectator through its public input callbacks, inside a race scene that Watch
 * builds and that every test creates first. Watch has a remote host open a room, joins it in
 * spectator mode and wires the HUD, pause menu and scoreboard. It then adds a two-course warp
 * helper, safety bounds, a main camera, the host's boat and the spectator with its virtual camera.
 * Input builds a performed callback context by reflection so callbacks can be called directly, and
 * Click pairs a pointer position with a select. The fields keep the spectator, its camera, the
 * host and its boat for the assertions.
 */
using System;
using System.Reflection;
using Cinemachine;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class SpectatorTests : ShopSceneTest
{
    /// <summary>
    /// Filled by Watch, which each test calls before touching these fields.
    /// </summary>
    private Spectator _spectator;
    private CinemachineVirtualCamera _camera;
    private Player _host;
    private GameObject _boat;

    // A race joined as a spectator; the host races a shop boat.
    private void Watch()
    {
        // The expected values come from these host properties: battery 80 appears as "80%" on the
        // tag, and the tag's flag image is expected to be the icon at index 1 of the flag items.
        var props = new Hashtable { ["mode"] = "Player", ["flag"] = 1, ["battery"] = 80, ["boat_data"] = BoatData.Serialize(new BoatData { Flag = "flag_nl" }) };
        // PublishUserId makes the host's UserId visible to this client, and the boat owner and the
        // sync answer both look the host up by that id.
        _host = Host.RemoteCreateRoom("Host", "ABCD", new RoomOptions { PublishUserId = true }, props);
        PhotonNetwork.ConnectUsingSettings();
        Host.Step(1);
        // The mode is set before JoinRoom, so the spectator role is in place when the room is
        // entered.
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { ["mode"] = "Spectator" });
        PhotonNetwork.JoinRoom("ABCD");
        Host.Step(1);
        // Set returns its target, so nested calls fill several private fields on one component.
        var menu = New<PauseMenu>("Pause menu", m => Set(Set(m, "_showTutorial", new GameObject().AddComponent<Toggle>()), "_showGuideArrow", new GameObject().AddComponent<Toggle>()));
        var board = New<Scoreboard>("Scoreboard", b => Set(Set(Set(b, "_canvas", b.gameObject.AddComponent<Canvas>()), "_canvasGroup", b.gameObject.AddComponent<CanvasGroup>()), "_hideOnShow", new HideableSidePanel[0]));
        // The HUD gets the same menu and board instances, so the first test can reach both through
        // HUD.Instance.
        Activate(New<PlayerUtility>("Player utility"), New<PlayerSynchronizer>("Synchronizer"), menu, board, New<HUD>("HUD", h => Set(Set(h, "_pauseMenu", menu), "_scoreboard", board)));
        var course = new GameObject("Course");
        course.AddComponent<TestCourse>();
        // With an offset of 100 on x and two courses, the warp test expects warping to the second
        // course to put the spectator at x 100.
        Set(course.AddComponent<SpectatorWarpHelper>(), "_courseOffset", new Vector3(100, 0, 0)).SetCourseCount(2);
        course.SetActive(false);
        // A 50 by 50 box centred on the origin has a half width of 25, so a spectator placed at x
        // 30 lies outside it.
        new GameObject("Safety collider").AddComponent<BoxCollider>().size = new Vector3(50, 10, 50);
        // The MainCamera tag makes Camera.main return this camera, which the tests use to turn
        // boat positions into screen points.
        new GameObject("Main camera") { tag = "MainCamera" }.AddComponent<Camera>();

        // The default camera faces +z from the origin, so the boat at z 20 is in view; the first
        // test later moves it to z -20, behind the camera.
        _boat = new GameObject("Boat") { tag = "Player" };
        new GameObject("Tag point").AddComponent<PlayerInfoDisplayTarget>().transform.SetParent(_boat.transform);
        SpectatorCanvas canvas = New<SpectatorCanvas>("Name tag");
        canvas.transform.SetParent(_boat.transform);
        _boat.transform.position = new Vector3(0, 0, 20);
        _boat.AddComponent<BoxCollider>();
        // Binding the boat to the host player is what makes the name canvas read "Host".
        _boat.AddComponent<BoatOwnerProperties>().InitializeLocal(PlayerUtility.GetPlayer(_host.UserId));
        Activate(canvas);

        // The layer mask is passed boxed as object, so the reflective write to m_Mask lands on the
        // same copy that becomes the field value.
        _spectator = New<Spectator>("Spectator", s => Set(Set(Set(s, "_inventory", Inventory()), "_displayPrefab", New<PlayerInfoDisplay>("Player info", null, true)), "_layermask", Set<object>(new LayerMask(), "m_Mask", 1)));
        // With gravity off, the measured velocity comes only from the move and boost input.
        _spectator.gameObject.AddComponent<Rigidbody>().useGravity = false;
        _camera = new GameObject("Virtual camera").AddComponent<CinemachineVirtualCamera>();
        _camera.gameObject.AddComponent<CinemachineTransposer>();
        _camera.gameObject.SetActive(false);
        _camera.transform.SetParent(_spectator.transform);
        Set(_spectator, "_virtualCamera", _camera);
        Activate(_spectator);
        Host.Step(1);
    }

    // What PlayerInput hands an editor-wired callback.
    private static InputAction.CallbackContext Input(object value)
    {
        // Reflection finds the phase type by name and takes its value 1, which the helper's
        // comment calls performed.
        object performed = Enum.ToObject(typeof(InputAction).GetNestedType("InputActionPhase", BindingFlags.NonPublic), 1);
        // The context has no public constructor, so the non-public one is called with the phase
        // and the value in that order.
        return (InputAction.CallbackContext)Activator.CreateInstance(typeof(InputAction.CallbackContext), BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { performed, value }, null);
    }

    // The mouse pointed at a screen position and its button pressed.
    private void Click(Vector2 at)
    {
        // The position is sent before the select, so the select works on that screen point.
        _spectator.OnMousePositionCallback(Input(at));
        _spectator.OnSelectCallback(Input(1f));
    }

    [Fact]
    public void TheSpectatorTagsEachRacersBoatOnceThePlayersAreSynchronized()
    {
        Watch();
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
        // Inactive displays are included; the test takes the second one, which is expected to
        // carry the host's data.
        PlayerInfoDisplay[] tags = HUD.Instance.GetComponentsInChildren<PlayerInfoDisplay>(true);
        Assert.Equal(2, tags.Length);
        PlayerInfoDisplay tag = tags[1];
        Assert.Equal("Host", Get<TMP_Text>(tag, "_nameText").text);
        Assert.Equal("80%", Get<TMP_Text>(tag, "_battery_text").text);
        Assert.Same(Get<ShopInventory>(_spectator, "_inventory").GetFlagItems()[1].Icon, Get<Image>(tag, "_flagImage").sprite);
        Assert.Equal("Host", Get<TMP_Text>(_boat.GetComponentInChildren<SpectatorCanvas>(), "_nameDisplay").text);

        // After 70 steps a sync request is expected; the test then answers as the host with a
        // sync-ready event carrying the current network time and the host's id.
        Host.Step(70);
        Assert.Contains("Sending sync request event...", Host.LogLines);
        Host.RemoteRaiseEvent(_host, EventHelper.SYNC_READY_CODE, EventHelper.SetParamsForSyncResult("sync", PhotonNetwork.Time, _host.UserId));
        Host.Step(2);
        // Once the sync arrives, the tag follows the boat's tag point and is drawn at that point's
        // screen position.
        Assert.Same(_boat.GetComponentInChildren<PlayerInfoDisplayTarget>().transform, tag.Target);
        Assert.True(tag.gameObject.activeSelf);
        Assert.Equal(Camera.main.WorldToScreenPoint(tag.Target.position), tag.transform.position);

        // With the boat behind the camera, the tag is expected to be hidden.
        _boat.transform.position = new Vector3(0, 0, -20);
        Host.Step(1);
        Assert.False(tag.gameObject.activeSelf);

        _spectator.OnShowBatteryCallback(Input(1f));
        Assert.False(Get<Image>(tag, "_batteryImage").gameObject.activeSelf);

        // Escape opens the pause menu panel, and the scoreboard canvas starts disabled until the
        // toggle turns it on.
        _spectator.OnEscapeCallback(Input(1f));
        Assert.True(Get<GameObject>(Get<PauseMenu>(HUD.Instance, "_pauseMenu"), "_menuPanel").activeSelf);
        Canvas board = Get<Canvas>(HUD.Instance.Scoreboard, "_canvas");
        Assert.False(board.enabled);
        _spectator.OnToggleScoreboardCallback(Input(1f));
        Assert.True(board.enabled);
    }

    [Fact]
    public void TheSpectatorFliesInsideTheSafetyBoundsLooksAndZooms()
    {
        Watch();
        _spectator.OnMoveCallback(Input(new Vector2(0, 3)));
        Host.Step(30);
        var body = _spectator.GetComponent<Rigidbody>();
        float speed = body.velocity.z;
        Assert.True(speed > 0);
        _spectator.OnBoostCallback(Input(1f));
        Host.Step(30);
        // Boosting should give about three times the plain speed; the range allows a tolerance of
        // 0.2 either way.
        Assert.InRange(body.velocity.z, 2.8f * speed, 3.2f * speed);

        _spectator.OnMoveCallback(Input(Vector2.zero));
        body.velocity = Vector3.zero;
        // x 30 lies 5 past the half width of 25, and three steps are expected to pull the
        // spectator back to between 27 and 28.
        _spectator.transform.position = new Vector3(30, 0, 0);
        Host.Step(3);
        Assert.InRange(_spectator.transform.position.x, 27, 28);

        _spectator.OnLookButtonCallback(Input(1f));
        _spectator.OnLookCallback(Input(new Vector2(10, -100)));
        Host.Step(1);
        // The x delta of 10 gives a yaw of 10 degrees, while the vertical delta of 100 is expected
        // to leave the camera pitched at 90.
        Assert.Equal(10, _spectator.transform.eulerAngles.y, 3);
        Assert.Equal(90, _camera.transform.localEulerAngles.x, 3);

        // Extreme zoom values drive the field of view to its ends: a negative value gives 70 and a
        // positive one gives 40.
        _spectator.OnZoomCallback(Input(-1e5f));
        Assert.Equal(70, _camera.m_Lens.FieldOfView);
        _spectator.OnZoomCallback(Input(1e5f));
        Assert.Equal(40, _camera.m_Lens.FieldOfView);
    }

    [Fact]
    public void ClickingABoatSelectsItToFollowAtItsOffsetUntilTheLookOverrideOrAClickOnTheWater()
    {
        Watch();
        // Safety bounds wide enough for the run, and a second racer whose boat lies behind the first one.
        GameObject.Find("Safety collider").GetComponent<BoxCollider>().size = new Vector3(200, 10, 200);
        Host.RemotePlayerJoins("Second");
        new GameObject("Second boat") { tag = "Player" }.AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 40);
        // The first boat is nearer the camera than the second boat at z 40, so a click on its
        // screen point is expected to select it.
        Click(Camera.main.WorldToScreenPoint(_boat.transform.position));
        Assert.Same(_boat.transform, _camera.LookAt);

        _spectator.OnFollowButtonCallback(Input(1f));
        for (int i = 0; i < 50; i++)
        {
            _boat.transform.position += Vector3.forward;
            Host.Step(1);
        }
        Host.Step(2);
        // Following starts with the boat 20 ahead of the spectator at the origin; the boat ends at
        // z 70, so the spectator keeps that offset at z 50.
        Assert.Equal(new Vector3(0, 0, 50), _spectator.transform.position);
        Assert.Equal(_camera.transform.position, Camera.main.transform.position);

        // The look override clears both targets, and a click on the boat selects it again.
        _spectator.OnLookButtonOverrideCallback(Input(new Vector2(1, 0)));
        Assert.Null(_camera.LookAt);
        Assert.Null(_camera.Follow);
        Click(Camera.main.WorldToScreenPoint(_boat.transform.position));
        Assert.Same(_boat.transform, _camera.LookAt);
        // The bottom middle of the screen is expected to hit no boat, so this click clears the
        // selection.
        Click(new Vector2(Screen.width / 2, 0));
        Assert.Null(_camera.LookAt);
        Assert.DoesNotContain(Host.LogLines, l => l.StartsWith("[Exception]"));
    }

    [Fact]
    public void WarpingJumpsBetweenTheCoursesAndWrapsAround()
    {
        Watch();
        Assert.Equal(2, _spectator.GetMaxWarpValue());
        _spectator.OnWarp2Callback(Input(1f));
        Assert.Equal(100, _spectator.transform.position.x);
        // Only two courses exist, so warp 4 is expected to leave the spectator at x 100.
        _spectator.OnWarp4Callback(Input(1f));
        Assert.Equal(100, _spectator.transform.position.x);

        // Next from the last course wraps to x 0, and previous from the first course wraps back to
        // x 100.
        _spectator.OnWarpNextCallback(Input(1f));
        Assert.Equal(0, _spectator.transform.position.x);
        _spectator.OnWarpPreviousCallback(Input(1f));
        Assert.Equal(100, _spectator.transform.position.x);
    }
}
