/*
 * Draws a guide line by sampling an LTSpline through anchor transforms into a LineRenderer,
 * toggled by BoatInputHandler.GuideArrowEvent. Anchors come either from the inspector at Awake or
 * from InitPath(Transform[]) later. Spectators in a room get the line hidden and no subscription.
 */
using UnityEngine;
using Photon.Pun;

public class GuideArrow : MonoBehaviour
{
    [SerializeField] private int pathSegments = 200;
    [SerializeField] private Transform[] _anchorPoints;
    [SerializeField] private TrailRenderer _trail;
    private LTSpline _spline;

    [SerializeField] private LineRenderer _path;

    private void Awake()
    {
        if (PhotonNetwork.InRoom && PlayerUtility.GetLocalPlayer().IsSpectator())
        {
            _path.gameObject.SetActive(false);
            return;
        }

        _trail.gameObject.SetActive(false); //activate if we want to show guide arrow trail
        // With no inspector anchors, the line waits for anchors passed to InitPath.
        if (_anchorPoints.Length != 0)
        {
            InitPath();
        }

        BoatInputHandler.GuideArrowEvent += ToggleLine;
    }

    public void InitPath(Transform[] anchorPoints)
    {
        _anchorPoints = anchorPoints;
        InitPath();
    }

    private void InitPath()
    {
        Vector3[] points = new Vector3[_anchorPoints.Length];


        for(int i = 0; i < _anchorPoints.Length; i++)
        {
            points[i] = _anchorPoints[i].position;
        }
        _spline = new LTSpline(points, true);

        //Instantiate the points for the line renderer
        Vector3[] arrowPoints = new Vector3[pathSegments];
        arrowPoints[0] = points[0];
        // Samples at i/pathSegments, so with 200 segments the parameters run from 0 to 0.995 and
        // the spline's end parameter of 1 is never sampled.
        for (var i = pathSegments-1; i >= 0; i--)
        {
            arrowPoints[i] = _spline.point((float)i / pathSegments);
        }

        // positionCount is set first so that SetPositions fills every sample.
        _path.positionCount = pathSegments;
        _path.SetPositions(arrowPoints);
        _path.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        BoatInputHandler.GuideArrowEvent -= ToggleLine;
    }

    private void ToggleLine()
    {
        _path.gameObject.SetActive(!_path.gameObject.activeInHierarchy);
    }

    private void OnDrawGizmos()
    {
        // The gizmo draws only after a spline has been built.
        if(_spline != null)
        {
            _spline.drawGizmo(Color.blue);
        }
    }
}
