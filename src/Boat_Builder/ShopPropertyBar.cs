/*
 * Shows one boat property on two sliders. The preview slider tweens to each previewed value, and
 * the confirmed slider jumps to the latest target when ConfirmValue is called. The fill colour is
 * sampled from a gradient at the value's position within the slider range, reversed if needed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopPropertyBar : MonoBehaviour
{
    [SerializeField] private TMP_Text _label;

    [SerializeField] private Slider _previewSlider;
    [SerializeField] private Slider _confirmedSlider;
    [SerializeField] private Image _fillImage;

    [SerializeField] private bool _reverseColor;

    private bool _animateColor;
    private float _animationTime;
    private Gradient _colorGradient;

    private float _targetValue;

    public void Initialize(float minValue, float maxValue, float currentValue, float animationTime, Gradient colorGradient, bool animateColor)
    {
        _previewSlider.minValue = minValue;
        _previewSlider.maxValue = maxValue;
        _confirmedSlider.minValue = minValue;
        _confirmedSlider.maxValue = maxValue;

        _animationTime = animationTime;
        _colorGradient = colorGradient;
        _animateColor = animateColor;

        // Previewing and confirming straight away makes both sliders target the start value,
        // though the preview slider still tweens from its old value.
        PreviewValue(currentValue);
        ConfirmValue();
    }

    public void PreviewValue(float targetValue)
    {
        _targetValue = targetValue;

        // value change
        LeanTween.value(gameObject, v => _previewSlider.value = v, _previewSlider.value, targetValue, _animationTime);

        // color change
        Color currentColor = GetGradientColor(_previewSlider.value);
        // The start colour is sampled from the slider's current value, which may be in the middle
        // of an earlier tween.
        Color endColor = GetGradientColor(targetValue);

        if (_animateColor)
        {
            // animate color
            LeanTween.value(gameObject, c => _fillImage.color = c, currentColor, endColor, _animationTime);
        }
        else
        {
            // set color
            _fillImage.color = endColor;
        }
    }

    public void ConfirmValue()
    {
        // Copies the last target, not the animated value, so confirming during a tween still
        // records the final value.
        _confirmedSlider.value = _targetValue;
    }

    public float GetMinValue()
    {
        return _confirmedSlider.minValue;
    }

    public float GetMaxValue()
    {
        return _confirmedSlider.maxValue;
    }
    
    private Color GetGradientColor(float value)
    {
        // For example, a range of 0 to 200 and a value of 50 give 0.25, or 0.75 when reversed.
        // InverseLerp clamps values outside the range to 0 or 1.
        float normalizedValue = Mathf.InverseLerp(_previewSlider.minValue, _previewSlider.maxValue, value);
        if (_reverseColor)
        {
            normalizedValue = 1 - normalizedValue;
        }
        return _colorGradient.Evaluate(normalizedValue);
    }
}
