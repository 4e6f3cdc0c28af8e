/*
 * Snaps its Slider back to _resetValue when a drag ends, so the touch control springs back to a
 * rest position and listeners receive the reset value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Slider))]
public class TouchInputSlider : MonoBehaviour, IEndDragHandler
{
    #region Inspector

    [SerializeField]
    private float _resetValue;

    #endregion

    private Slider _slider;

    private void Awake()
    {
        _slider = GetComponent<Slider>();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _slider.value = _resetValue;
    }
}
