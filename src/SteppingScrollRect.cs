/*
 * Pages a horizontal layout one child at a time with left and right buttons. Each active child is
 * stretched to this object's width. Each step tweens the content's local x by one child width plus
 * spacing, with both buttons locked until the tween ends. _position holds the page index and
 * decides which buttons are enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SteppingScrollRect : MonoBehaviour
{
    [SerializeField]
    private HorizontalLayoutGroup _content;
    [SerializeField]
    private int _position = 0;
    [SerializeField]
    private float _transitionTime = 1f;
    [SerializeField]
    private Button _leftButton;
    [SerializeField]
    private Button _rightButton;

    private int _contentSize;
    private RectTransform _rectTrasform;

    private void Awake()
    {
        _rectTrasform = GetComponent<RectTransform>();
        _leftButton.onClick.AddListener(StepLeft);
        _rightButton.onClick.AddListener(StepRight);
    }

    private IEnumerator Start()
    {
        // Waiting one frame lets the layout assign sizes before children are counted and resized.
        yield return 0; // Wait for layout to be updated
        InitializeContent();
    }

    public void InitializeContent()
    {
        _contentSize = 0;
        foreach (Transform child in _content.transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                _contentSize++;
                // Each page is made as wide as this object, so one step moves exactly one child
                // into view.
                child.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rectTrasform.rect.width);
            }
        }

        // The arrows are hidden when there is at most one page.
        _leftButton.gameObject.SetActive(_contentSize > 1);
        _rightButton.gameObject.SetActive(_contentSize > 1);

        _leftButton.interactable = _position > 0;
        _rightButton.interactable = _position < _contentSize - 1;
    }

    public void StepLeft()
    {
        // Just check for 0 to avoid losing content
        if (_position <= 0)
        {
            _position = 0;
            return;
        }

        // Moving left shifts the content right by the previous child's width plus spacing: width
        // 400 and spacing 20 add 420 to x.
        float newPosition = _content.transform.localPosition.x +
            _content.transform.GetChild(_position - 1).GetComponent<RectTransform>().rect.width + _content.spacing;

        _leftButton.interactable = false;
        _rightButton.interactable = false;
        // The completion callback re-enables the buttons from _position, which has already been
        // updated by then.
        LeanTween.moveLocalX(_content.gameObject, newPosition, _transitionTime).setEaseOutExpo().setOnComplete(() =>
        {
            _leftButton.interactable = _position > 0;
            _rightButton.interactable = _position < _contentSize - 1;
        });
        // Updated right away, before the tween finishes, so the callback sees the new page.
        _position--;
    }

    public void StepRight()
    {
        // Just to avoid losing content
        if (_position >= _contentSize - 1)
        {
            _position = _contentSize - 1;
            return;
        }

        // Moving right subtracts the current child's width plus spacing from x.
        float newPosition = _content.transform.localPosition.x -
            _content.transform.GetChild(_position).GetComponent<RectTransform>().rect.width - _content.spacing;

        _leftButton.interactable = false;
        _rightButton.interactable = false;
        LeanTween.moveLocalX(_content.gameObject, newPosition, _transitionTime).setEaseOutExpo().setOnComplete(() =>
        {
            _leftButton.interactable = _position > 0;
            _rightButton.interactable = _position < _contentSize - 1;
        });
        _position++;
    }
}
