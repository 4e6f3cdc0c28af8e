/*
 * Saves the text of the input field on this object to PlayerPrefs under the configured key when
 * editing ends, and restores it each time the object is enabled. When nothing has been saved, the
 * text already in the field serves as the default.
 */
using UnityEngine;
using TMPro;


[RequireComponent(typeof(TMP_InputField))]
public class PersistentInputField : MonoBehaviour
{
    [SerializeField] private string _propertyKey = "";
    private TMP_InputField _inputField;

    private void Awake()
    {
        _inputField = GetComponent<TMP_InputField>();

        if (string.IsNullOrEmpty(_propertyKey))
        {
            // This only logs a warning, and the field still reads and writes under the empty key.
            Debug.LogWarning("PersistentInputField/Start: Property key is not set for " + gameObject.name);
        }

        // onEndEdit saves once when editing finishes, not on every keystroke.
        _inputField.onEndEdit.AddListener(OnValueChanged);
    }

    private void OnEnable()
    {
        string valueString = PlayerPrefs.GetString(_propertyKey, _inputField.text);
        _inputField.text = valueString;
    }

    private void OnValueChanged(string value)
    {
        PlayerPrefs.SetString(_propertyKey, value);
    }
}
