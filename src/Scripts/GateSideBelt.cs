using UnityEngine;

public class GateSideBelt : MonoBehaviour
{
    /// <summary>
    /// Reads the world position on every access.
    /// </summary>
    public Vector3 Position => transform.position;
}
