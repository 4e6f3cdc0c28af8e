/*
 * Splits a TMP text into key and value at the first separator, then rewrites it as key, separator
 * and value, with an optional bold key. A missing value is replaced by a placeholder. SetKey and
 * SetValue each change one part and redraw the text.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class KeyValueText : MonoBehaviour
{
    [SerializeField]
    private string _separator = ":";
    [SerializeField]
    private string _emptyValue = "-";
    [SerializeField]
    private bool _boldKey = true;

    private TMP_Text _text;
    private string _key;
    private string _value;

    private void Awake()
    {
        _text = GetComponent<TMP_Text>();

        string message = _text.text;

        // Empty text leaves both key and value null until a setter runs.
        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        int separatorIndex = message.IndexOf(_separator);
        if (separatorIndex == -1)
        {
            _key = message;
            _value = _emptyValue;
            UpdateText();
            return;
        }

        // "Speed:12" gives key "Speed" and value "12". The text then stays as authored until a
        // setter is called.
        _key = message.Substring(0, separatorIndex);
        _value = message.Substring(separatorIndex + _separator.Length);

        // Only a missing value triggers a redraw here: "Speed:" becomes key "Speed" with value
        // "-".
        if (string.IsNullOrEmpty(_value))
        {
            _value = _emptyValue;
            UpdateText();
        }
    }

    public void SetKey(string key)
    {
        _key = key;
        UpdateText();
    }

    public void SetValue(string value)
    {
        // A null or empty value shows _emptyValue instead.
        if (string.IsNullOrEmpty(value))
        {
            _value = _emptyValue;
        }
        else
        {
            _value = value;
        }
        UpdateText();
    }

    public void SetEmptyValue()
    {
        SetValue(null);
    }

    private void UpdateText()
    {
        if (_boldKey)
        {
            _text.text = $"<b>{_key}{_separator}</b>{_value}";
        }
        else
        {
            _text.text = $"{_key}{_separator}{_value}";
        }
    }
}
