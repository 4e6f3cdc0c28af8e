/*
 * Puts one shared material on both renderers, letting Gate color each flag copy.
 */
using UnityEngine;

public class Flag : MonoBehaviour
{
    [SerializeField] private MeshRenderer _flag1;
    [SerializeField] private MeshRenderer _flag2;

    public void SetMaterial(Material mat)
    {
        _flag1.sharedMaterial = mat;
        _flag2.sharedMaterial = mat;
    }
}
