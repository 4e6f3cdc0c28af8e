/*
 * Rebuilds a gate to its configured width. It moves the two end pieces apart and stretches the
 * extension. It then replaces the copies of the template flag with mirrored pairs spaced along the
 * template's right axis, and resizes the trigger box.
 */
using UnityEngine;

public class Gate : MonoBehaviour
{
    [SerializeField] private float _width = 10f;
    [SerializeField] private float _distanceBetweenFlags = 5f;

    [SerializeField] private Transform _startPiece;
    [SerializeField] private Transform _endPiece;
    [SerializeField] private Transform _extension;
    [SerializeField] private BoxCollider _trigger;

    [SerializeField] private Flag _flag;
    [SerializeField] private Material[] _materials;

    public void UpdateShape()
    {
        // Every Flag under this object except the template is removed with DestroyImmediate, so
        // calling UpdateShape again replaces the old copies instead of adding more.
        Flag[] flagsToBeDestroyed = gameObject.GetComponentsInChildren<Flag>();

        for (int i = 0; i < flagsToBeDestroyed.Length; i++)
        {
            if (flagsToBeDestroyed[i] != _flag)
            {
                DestroyImmediate(flagsToBeDestroyed[i].gameObject);
            }
        }

        _startPiece.localPosition = Vector3.right * _width / 2;
        _endPiece.localPosition = Vector3.right * _width / -2;
        Vector3 extensionScale = _extension.localScale;
        extensionScale.y = _width / 2 + 1;
        _extension.localScale = extensionScale;

        int mIndex = 0;
        // Pairs go at plus and minus i from the template. With width 10 and spacing 5 the bound is
        // 6, so one pair goes at ±5. Both flags of a pair share a material, and the materials
        // cycle, wrapping back to the first.
        for (float i = _distanceBetweenFlags; i <= _width / 2 + 1; i+= _distanceBetweenFlags)
        {
            Material mat = _materials[mIndex];

            Flag flag = Instantiate(_flag, _flag.transform.position + _flag.transform.right * i, _flag.transform.rotation, transform);
            flag.SetMaterial(mat);

            flag = Instantiate(_flag, _flag.transform.position + _flag.transform.right * (-i), _flag.transform.rotation, transform);
            flag.SetMaterial(mat);

            mIndex++;
            if (mIndex == _materials.Length) mIndex = 0;
        }

        _trigger.center = new Vector3(0, 2.5f, 0);
        _trigger.size = new Vector3(_width + 15, 10f, 0.1f);
    }
}
