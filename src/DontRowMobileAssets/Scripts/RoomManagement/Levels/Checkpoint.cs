/*
 * Forwards every trigger entry to Course.Instance with the entering collider's parent object.
 */
using Cinemachine;
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Course.Instance.OnCheckpointReached(this, other.transform.parent.gameObject);
    }
}
