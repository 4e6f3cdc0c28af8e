/*
 * Exercises several small lobby and editor tools one by one: a countdown timer, gate shape
 * rebuilding, mesh debugging, the arena mesh fan, frame rate settings, player name storage, the
 * reward popup queue and the player property watcher. Each test builds its components on a root
 * and sets private fields, then activates the root. It then steps the host or calls the tool
 * directly and checks text, transforms, mesh data or log lines.
 */
using System.Linq;
using Photon.Pun;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ToolTests : SceneTest
{
    [Fact]
    public void TheBuildTimerCountsDownAndFiresTimeUp()
    {
        GameObject root = Root("Timer");
        BuildTimer timer = root.AddComponent<BuildTimer>();
        TMP_Text text = Child<TextMeshProUGUI>(root);
        Set(timer, "_textField", text);
        Image fill = Child<Image>(root);
        Set(timer, "_fillImage", fill);
        timer.timeUpEvent = new UnityEngine.Events.UnityEvent();
        int timeUps = 0;
        timer.timeUpEvent.AddListener(() => timeUps++);
        root.SetActive(true);

        // 90.5 seconds shows as "01:30". After 60 more steps the text reads "01:29" and the fill
        // is 89.5 / 90.5, so 60 steps equal one second. The timer fires once between 5401 steps
        // (about 90.0 s) and 5461 steps (about 91.0 s).
        timer.StartCountdown(90.5f);
        Host.Step(1);
        Assert.Equal("01:30", text.text);
        Host.Step(60);
        Assert.Equal("01:29", text.text);
        Assert.Equal(89.5f / 90.5f, fill.fillAmount, 2);
        Assert.Equal(0, timeUps);
        Host.Step(60 * 89);
        Assert.Equal(0, timeUps);
        Host.Step(60);
        Assert.Equal(1, timeUps);
        Assert.True(fill.fillAmount <= 0);
    }

    [Fact]
    public void UpdatingAGateRebuildsItsFlagsAndTrigger()
    {
        GameObject root = Root("Gate");
        Gate gate = root.AddComponent<Gate>();
        Set(gate, "_width", 20f);
        Set(gate, "_startPiece", Child(root, "start").transform);
        Set(gate, "_endPiece", Child(root, "end").transform);
        Set(gate, "_extension", Child(root, "extension").transform);
        BoxCollider trigger = Child<BoxCollider>(root);
        Set(gate, "_trigger", trigger);
        GameObject flagObject = Child(root, "flag");
        Flag flag = flagObject.AddComponent<Flag>();
        Set(flag, "_flag1", Child<MeshRenderer>(flagObject));
        Set(flag, "_flag2", Child<MeshRenderer>(flagObject));
        Material red = new Material(Shader.Find("Standard")), white = new Material(Shader.Find("Standard"));
        Set(gate, "_flag", flag);
        Set(gate, "_materials", new[] { red, white });
        root.SetActive(true);

        // Called twice to show that rebuilding replaces the extra flags rather than adding to
        // them: five flags remain, counting the original one.
        gate.UpdateShape();
        gate.UpdateShape();

        Flag[] flags = root.GetComponentsInChildren<Flag>();
        Assert.Equal(5, flags.Length);
        // A width of 20 puts the ends at +10 and -10, and the flags sit 5 apart across that span.
        // The materials alternate, so the flag at 10 uses white on its first renderer and the flag
        // at -5 uses red on its second.
        Assert.Equal(new Vector3(10, 0, 0), Get<Transform>(gate, "_startPiece").localPosition);
        Assert.Equal(new Vector3(-10, 0, 0), Get<Transform>(gate, "_endPiece").localPosition);
        Assert.Equal(11f, Get<Transform>(gate, "_extension").localScale.y);
        Assert.Equal(new[] { -10f, -5f, 0f, 5f, 10f }, flags.Select(f => f.transform.position.x).OrderBy(x => x));
        Assert.Same(white, Get<MeshRenderer>(flags.First(f => f.transform.position.x == 10f), "_flag1").sharedMaterial);
        Assert.Same(red, Get<MeshRenderer>(flags.First(f => f.transform.position.x == -5f), "_flag2").sharedMaterial);
        Assert.Equal(new Vector3(35, 10, 0.1f), trigger.size);
        Assert.Equal(new Vector3(0, 2.5f, 0), trigger.center);
    }

    [Fact]
    public void TheMeshDebugToolLogsVertexCountAndDistinctColours()
    {
        GameObject go = new GameObject("Mesh");
        // Three vertices with colours red, green and red give two distinct colours, each logged on
        // its own line starting with " - ".
        Mesh mesh = new Mesh { vertices = new Vector3[3], colors = new[] { Color.red, Color.green, Color.red } };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        MeshPropertyDebug tool = go.AddComponent<MeshPropertyDebug>();

        tool.PrintVertexCount();
        tool.PrintVertexColors();

        Assert.Contains("Vertex count: 3", Host.LogLines);
        Assert.Contains("The mesh contains 2 different vertex colors", Host.LogLines);
        Assert.Equal(2, Host.LogLines.Count(l => l.StartsWith(" - ")));
    }

    [Fact]
    public void TheArenaMeshIsAFanFromTheCentreAroundTheCoursesBuoysAndGatesLeavingOutExcludedOnes()
    {
        GameObject root = Root("Arena");
        ArenaMeshGenerator arena = root.AddComponent<ArenaMeshGenerator>();
        MeshFilter filter = Child<MeshFilter>(root);
        // The buoy under the excluded root must never become a point of the fan, and the excluded
        // object must stay active after the mesh is built.
        GameObject course = Child(root, "course"), excluded = Child(course, "excluded");
        Child<SausageBouye>(excluded);
        Set(arena, "_meshFilter", filter);
        Set(arena, "_center", Child(root, "center").transform);
        Set(arena, "_courseRoot", course.transform);
        Set(arena, "_excludedRoots", new[] { excluded.transform });
        root.SetActive(true);
        Child<SausageBouye>(course).transform.position = new Vector3(10, 3, 0);
        Child<SausageBouye>(course).transform.position = new Vector3(0, 0, 10);

        // Two course buoys are not enough for a mesh, so the result has no vertices.
        Menu(arena, "Update Mesh");
        Assert.Equal(0, filter.mesh.vertexCount);

        Child<SausageBouye>(course).transform.position = new Vector3(-10, 0, 0);
        Child<GateSideBelt>(course).transform.position = new Vector3(0, 0, -10);
        // The four points are the three buoys plus a gate belt, so gate belts count too. The buoy
        // raised to y = 3 comes out at y = 0, so points are flattened onto the centre's plane.
        Menu(arena, "Update Mesh");

        Assert.True(excluded.activeSelf);
        // Vertex 0 is the centre, and the rest are sorted around it: -x, +z, +x, -z.
        Assert.Equal(new[] { Vector3.zero, new Vector3(-10, 0, 0), new Vector3(0, 0, 10), new Vector3(10, 0, 0), new Vector3(0, 0, -10) }, filter.sharedMesh.vertices);
        // Each triangle joins the centre to two neighbouring points, and the last one (0, 4, 1)
        // closes the fan back to the first point.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 1 }, filter.sharedMesh.triangles);
    }

    [Fact]
    public void OfflineSettingsCapTheFrameRateOnlyWhenAsked()
    {
        // Added to an active object with the default settings, so the frame rate stays uncapped at
        // -1.
        new GameObject("Settings").AddComponent<OfflinePlayerSettings>();
        Host.Step(1);
        Assert.Equal(-1, Application.targetFrameRate);

        GameObject root = Root("Limited");
        // The flag is set before the root is activated, so it already holds when the component
        // starts and caps the frame rate at 60.
        Set(root.AddComponent<OfflinePlayerSettings>(), "_limitFramerate", true);
        root.SetActive(true);
        Host.Step(1);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void ThePlayerNameIsLoadedSavedAndEmptyNamesRejected()
    {
        // The stored name is read into both the input field and the network nickname when the
        // component starts.
        PlayerPrefs.SetString("PlayerName", "Anna");
        GameObject go = new GameObject("Name");
        TMP_InputField field = go.AddComponent<TMP_InputField>();
        go.AddComponent<PlayerNameInputField>();
        Host.Step(1);
        Assert.Equal("Anna", field.text);
        Assert.Equal("Anna", PhotonNetwork.NickName);

        go.GetComponent<PlayerNameInputField>().SetPlayerName("Bert");
        // An empty name is rejected with a logged error, and both the nickname and the stored name
        // keep "Bert".
        go.GetComponent<PlayerNameInputField>().SetPlayerName("");
        Assert.Equal("Bert", PhotonNetwork.NickName);
        Assert.Equal("Bert", PlayerPrefs.GetString("PlayerName"));
        Assert.Contains("[Error] Player Name is null or empty", Host.LogLines);
    }

    [Fact]
    public void RewardsShowOneAfterAnotherThenRunTheFinalAction()
    {
        GameObject root = Root("Rewards");
        RewardPopup popup = root.AddComponent<RewardPopup>();
        GameObject panel = Child(root, "panel");
        Set(popup, "_rewardPanel", panel);
        TMP_Text header = Child<TextMeshProUGUI>(root), text = Child<TextMeshProUGUI>(root);
        Set(popup, "_headerTest", header);
        Set(popup, "_text", text);
        Set(popup, "_image", Child<Image>(root));
        Button next = Child<Button>(root);
        Set(popup, "_continueButton", next);
        Set(popup, "_currency", "coins");
        root.SetActive(true);
        Host.Step(1);
        // The popup hides its own root when it starts and only shows again when a reward is
        // displayed.
        Assert.False(root.activeSelf);

        bool done = false;
        // The zero-coin reward is never shown: the first reward shown is the 40 coins.
        popup.AddMoneyReward(0);
        popup.AddMoneyReward(40);
        // Custom rewards use their own header and justified text, while money rewards use "Reward"
        // and centred text.
        popup.AddCustomReward(null, "Line one\nLine two", "Unlocked");
        popup.SetActionAfterLastReward(() => done = true);
        popup.ShowNextReward();
        Host.Step(40);
        Assert.True(root.activeSelf);
        Assert.Equal("Reward", header.text);
        Assert.Equal("40 coins", text.text);
        Assert.Equal(TextAlignmentOptions.Center, text.alignment);
        Assert.Equal(Vector3.one, panel.transform.localScale);

        Host.Click(next);
        Host.Step(40);
        Assert.Equal("Unlocked", header.text);
        Assert.Equal(TextAlignmentOptions.Justified, text.alignment);
        Assert.False(done);

        // Clicking past the last reward runs the final action and hides the popup.
        Host.Click(next);
        Host.Step(40);
        Assert.True(done);
        Assert.False(root.activeSelf);
    }

    [Fact]
    public void ThePropertyWatcherListsEveryPlayersPlaceWhenAPlayerReportsAChange()
    {
        CreateRoom();
        Photon.Realtime.Player other = Host.RemotePlayerJoins("Other");
        Host.Step(1);
        GameObject utility = Root("Player utility");
        utility.AddComponent<PlayerUtility>();
        utility.SetActive(true);
        // The local player's place is set before the watcher exists, so the watcher's list must
        // include places set earlier and not only the one reported by the event.
        PlayerUtility.GetLocalPlayer().SetCustomPropertiesLocal(new ExitGames.Client.Photon.Hashtable { ["place"] = 2 });
        PeakPlayerProperties watcher = new GameObject("Watcher").AddComponent<PeakPlayerProperties>();
        Host.Step(1);

        // The remote player raises event code 5 with its user id and changed properties. The
        // watcher then rebuilds one "name: place" line per player.
        Host.RemoteRaiseEvent(other, 5, new object[] { other.UserId, new ExitGames.Client.Photon.Hashtable { ["place"] = 1 } });
        Host.Step(1);
        Assert.Equal("Me: 2\nOther: 1\n", Get<string>(watcher, "_data"));
    }
}
