/*
 * Slides a UI panel with LeanTween between its authored anchored position and a point one panel
 * width or height away along _hideDirection. _isHidden records the target state, so a repeated
 * Show or Hide is ignored. Each call cancels any running tween before it starts a new one.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class HideableSidePanel : MonoBehaviour
{
    [SerializeField]
    private bool _startHidden;
    [SerializeField]
    private float _animationTime = .5f;
    [SerializeField]
    [Tooltip("The direction vector pointing towards the edge of the screen")]
    private Vector2 _hideDirection = Vector3.zero;

    private RectTransform _rectTransform = default;

    private bool _isHidden;
    private Vector3 _originalPosition;
    private Vector3 _hiddenPosition;
    private LTDescr _tween;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        _originalPosition = _rectTransform.anchoredPosition;
        Vector2 normalized = _hideDirection.normalized;
        // The offset is the normalized direction times the panel size. For example, direction
        // (1,0) with width 300 puts the hidden point at original + (300,0). A zero direction makes
        // both positions equal.
        _hiddenPosition = _originalPosition + new Vector3(normalized.x * _rectTransform.rect.width, normalized.y * _rectTransform.rect.height, 0);
        if (_startHidden)
        {
            _isHidden = true;
            _rectTransform.anchoredPosition = _hiddenPosition;
        }
    }

    public void SetVisibility(bool visible)
    {
        if (visible)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Show()
    {
        // Inactive objects are skipped, and the flag and position stay unchanged.
        if (gameObject == null || !gameObject.activeInHierarchy || !_isHidden)
        {
            return;
        }

        // The flag flips before the tween runs, so a Hide during this animation cancels it and
        // restarts from _originalPosition.
        _isHidden = false;
        if (_tween != null)
        {
            LeanTween.cancel(_tween.id);
        }

        // The tween always starts from the hidden position, not from where the panel currently
        // sits.
        _tween = LeanTween.value(gameObject, new System.Action<Vector3>(pos =>
        {
            _rectTransform.anchoredPosition = pos;
        }), _hiddenPosition, _originalPosition, _animationTime);
    }

    public void Hide()
    {
        if (gameObject == null || !gameObject.activeInHierarchy || _isHidden)
        {
            return;
        }

        _isHidden = true;
        if (_tween != null)
        {
            LeanTween.cancel(_tween.id);
        }
        _tween = LeanTween.value(gameObject, new System.Action<Vector3>(SetPosition), _originalPosition, _hiddenPosition, _animationTime);
    }

    private void SetPosition(Vector3 position)
    {
        _rectTransform.anchoredPosition = position;
    }
}
