/*
 * Marks a point where water forces act and holds a per-point scale for those forces.
 */
using UnityEngine;

public class FloatingPoint : MonoBehaviour
{

    [SerializeField]
    private float _forceMultiplier = 1;
    public float ForceMultiplier
    {
        get
        {
            return _forceMultiplier;
        }

    }
}
