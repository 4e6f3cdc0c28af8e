/*
 * Lays four anchors along z and checks the line the GuideArrow draws through them. It then checks
 * that a BoatInputHandler with input enabled hides both that path and the GuideArrowObject's line
 * when the guide arrow is toggled. The toggle is called once more after loading "Slalom", with no
 * assertion after it.
 */
using UnityEngine;
using Xunit;

public class GuideArrowTests : RaceTest
{
    [Fact]
    public void PathRunsAlongTheAnchorsAndTheBoatsToggleHidesIt()
    {
        Transform[] anchors = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            anchors[i] = Go().transform;
            // The anchors sit at z = -100, 0, 100 and 200.
            anchors[i].position = new Vector3(0, 0, 100 * i - 100);
        }
        LineRenderer path = Go().AddComponent<LineRenderer>();
        Build<GuideArrow>("_anchorPoints", anchors, "_trail", Go().AddComponent<TrailRenderer>(), "_path", path);
        GameObject line = Go();
        Build<GuideArrowObject>("_path", line);

        Vector3[] points = Get<Vector3[]>(path, "m_Positions");
        // The path holds 200 points: the first at the origin, where the second anchor lies, and
        // the last at z 99.5.
        Assert.Equal(200, points.Length);
        Assert.Equal(Vector3.zero, points[0]);
        Assert.Equal(99.5f, points[199].z, 2);
        GameObject boat = Go();
        boat.AddComponent<Photon.Pun.PhotonView>();
        BoatInputHandler input = boat.AddComponent<BoatInputHandler>();
        input.IsInputEnabled = true;
        input.OnGuideArrow();
        Assert.False(path.gameObject.activeSelf);
        Assert.False(line.activeSelf);

        // A fresh boat after the scene load toggles the arrow again; nothing is asserted
        // afterwards.
        StandIn.Host.LoadScene("Slalom");
        boat = Go();
        boat.AddComponent<Photon.Pun.PhotonView>();
        input = boat.AddComponent<BoatInputHandler>();
        input.IsInputEnabled = true;
        input.OnGuideArrow();
    }
}
