/*
 * Reports objects entering a box trigger to Course.Instance once per entry, passing the parent
 * object of the entering collider and a sound clip.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class PenaltyArea : MonoBehaviour
{
    private List<Transform> _overlappingTransforms = new List<Transform>();

    [SerializeField] private BoxCollider _collider;
    private Color _gizmoColor = new Color(1, 0, 0, 0.5f);

    [SerializeField] private AudioClip _soundOnEnter;

    void OnTriggerEnter(Collider other)
    {
        // A transform already listed is ignored until OnTriggerExit removes it.
        if (_overlappingTransforms.Contains(other.transform)) return;
        _overlappingTransforms.Add(other.transform);

        Course.Instance.OnPenaltyAreaReached(this, other.transform.parent.gameObject, _soundOnEnter);
    }

    void OnTriggerExit(Collider other)
    {
        _overlappingTransforms.Remove(other.transform);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = _gizmoColor;
        Gizmos.matrix = transform.localToWorldMatrix;
        // Each axis is drawn at least 1 unit thick, so a flat box still shows.
        Vector3 size = new Vector3(Mathf.Max(_collider.size.x, 1), Mathf.Max(_collider.size.y, 1), Mathf.Max(_collider.size.z, 1));
        Gizmos.DrawCube(_collider.center, size);
    }
}
