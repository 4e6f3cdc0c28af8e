/*
 * Copies every slider change into the text field as the float's default string. The text is
 * written only when the value changes, so the slider's starting value is not shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SliderValueDisplay : MonoBehaviour
{
    [SerializeField]
    private Slider _slider;
    [SerializeField]
    private TMP_InputField _display;

    void Start()
    {
        _slider.onValueChanged.AddListener((float value) =>
        {
            _display.text = value.ToString();
        });
    }
}
