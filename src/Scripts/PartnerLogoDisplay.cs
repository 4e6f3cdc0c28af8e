/*
 * Applies one logo from a material collection to each listed renderer. The stored index wraps by
 * the collection size first, so index 7 with 5 logos shows logo 2.
 */
using UnityEngine;

public class PartnerLogoDisplay : MonoBehaviour
{
    [SerializeField] private MaterialCollection _logos;
    [SerializeField] private int _partnerIndex;

    [SerializeField] private MeshRenderer[] _meshRenderers;

    public void SetConfirmedLogo()
    {
        _partnerIndex %= _logos.materials.Length;
        foreach (MeshRenderer rend in _meshRenderers)
        {
            rend.material = _logos.materials[_partnerIndex];
        }
    }

    public void SetPartnerLogo(int index)
    {
        _partnerIndex = index;
        SetConfirmedLogo();
    }
}
