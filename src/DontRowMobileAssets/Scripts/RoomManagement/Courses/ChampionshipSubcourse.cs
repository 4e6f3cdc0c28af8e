/*
 * Holds one lane of a championship track: its checkpoints, spawn point, guide arrow and spline.
 * OnCheckpointReached enforces strict checkpoint order and stores progress as a string of
 * remaining checkpoints plus elapsed time. On a course that turns around, AfterStart and the
 * turnaround checkpoint switch which checkpoint colliders are live.
 */
using Dreamteck.Splines;
using System.Collections.Generic;
using UnityEngine;

public class ChampionshipSubcourse : MonoBehaviour
{
    [SerializeField]
    private List<Checkpoint> _checkpoints;
    [SerializeField]
    private Transform _spawnPoint;
    [SerializeField]
    private GuideArrowSettings _guideArrow;
    [SerializeField]
    private SplineComputer _spline;

    [SerializeField]
    [Tooltip("Enable if the championship course turns around in the end")]
    private bool _secondaryCheckpointsUsed;
    [SerializeField]
    [Tooltip("Assign the checkpoint that marks the turnaround point in the course. Must be part of the checkpoints list.")]
    private Checkpoint _lastPrimaryCheckpoint;

    /// <summary>
    /// Position of _lastPrimaryCheckpoint in _checkpoints, set in AfterStart.
    /// </summary>
    private int _lastPrimaryCheckpointIndex;

    /// <summary>
    /// If no turnaround checkpoint is assigned, the turnaround handling is switched off for this
    /// lane; otherwise the colliders after the turnaround start disabled.
    /// </summary>
    public void AfterStart()
    {
        if (_secondaryCheckpointsUsed)
        {
            if (_lastPrimaryCheckpoint == null)
            {
                Debug.LogError($"{nameof(ChampionshipSubcourse)}/AfterStart: Last primary checkpoint is not assigned!");
                _secondaryCheckpointsUsed = false;
                return;
            }

            _lastPrimaryCheckpointIndex = _checkpoints.IndexOf(_lastPrimaryCheckpoint);
            SetSecondaryCheckpointStates(false);
        }
    }

    public void ShowGuideArrow(bool value)
    {
        _guideArrow.gameObject.SetActive(value);
        Debug.Log($"Showing guide arrow: {value}");

        if (value && GuideArrowDisplayController.Instance != null)
        {
            Debug.Log($"Shouing guide arrow on the minimap too!");
            GuideArrowDisplayController.Instance.SetMeshSource(_guideArrow.GetMeshFilter());
        }
    }

    public Transform GetSpawnpoint()
    {
        return _spawnPoint;
    }

    public SplineComputer GetSpline()
    {
        return _spline;
    }

    /// <summary>
    /// Returns true when the racer's run on this lane ends, either by reaching the last checkpoint
    /// or by hitting any checkpoint other than the current or next one, which disqualifies. A
    /// checkpoint from another lane returns false.
    /// </summary>
    public bool OnCheckpointReached(Checkpoint checkpoint, BoatOwnerProperties networkedProperties)
    {
        int checkPointIndex = _checkpoints.IndexOf(checkpoint);
        if (checkPointIndex == -1)
        {
            return false;
        }

        int playerCheckpointIndex = networkedProperties.Owner.GetCurrentCheckpoint();
        if (checkPointIndex == playerCheckpointIndex + 1)
        {
            // The final checkpoint ends the run without updating the stored checkpoint.
            if (checkPointIndex == _checkpoints.Count - 1)
            {
                return true;
            }

            int remainingCheckpoints = 0;
            if (!networkedProperties.Owner.GetFinished())
            {
                remainingCheckpoints = _checkpoints.Count - checkPointIndex;
            }
            double time = HUD.Instance.StopWatch.GetTime();

            // E.g. with 10 checkpoints, index 3 reached at 12.3456 s gives 10-3 = 7 remaining and
            // 12345 ms, so "07-00012345".
            string formattedTime = remainingCheckpoints.ToString("D2") + "-" + ((int)(time * 1_000)).ToString("D8");
            networkedProperties.Owner.UpdateCheckpoint(checkPointIndex, formattedTime);
        }
        else if (checkPointIndex != playerCheckpointIndex)
        {
            // Skipping ahead or going back disqualifies; re-entering the current checkpoint falls
            // through with no change.
            networkedProperties.Owner.SetDisqualified(true);
            return true;
        }

        // Passing the turnaround switches the live colliders to the return leg.
        if (_secondaryCheckpointsUsed && checkpoint == _lastPrimaryCheckpoint)
        {
            SetSecondaryCheckpointStates(true);
        }

        return false;
    }

    /// <summary>
    /// Rebuilds this lane from another one. Checkpoints come from this object's children, or from
    /// the parent's children when none are found. The spawn point is copied under this object,
    /// keeping its world pose, and the guide arrow reference is shared, not copied.
    /// </summary>
    public void CopyPropertiesToCombinedMesh(ChampionshipSubcourse other)
    {
        _checkpoints = new(GetComponentsInChildren<Checkpoint>());
        if (_checkpoints.Count == 0)
        {
            _checkpoints = new(transform.parent.GetComponentsInChildren<Checkpoint>());
        }
        _spawnPoint = Instantiate(other._spawnPoint, transform, true);
        _guideArrow = other._guideArrow;
    }

    /// <summary>
    /// Checkpoint 0 is never touched. With false, checkpoints 1 to the turnaround are on and those
    /// after it are off; true does the reverse, so after the turnaround only the return-leg
    /// checkpoints and checkpoint 0 can trigger.
    /// </summary>
    void SetSecondaryCheckpointStates(bool isEnabled)
    {
        for (int i = 1; i <= _lastPrimaryCheckpointIndex; i++)
        {
            _checkpoints[i].GetComponent<Collider>().enabled = !isEnabled;
        }
        for (int i = _lastPrimaryCheckpointIndex + 1; i < _checkpoints.Count; i++)
        {
            _checkpoints[i].GetComponent<Collider>().enabled = isEnabled;
        }
    }
}
