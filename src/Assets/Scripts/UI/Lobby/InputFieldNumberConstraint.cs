/*
 * Keeps a TextMeshPro input field to whole numbers between _minValue and _maxValue. On every text
 * change, ValidateValue replaces a number below the range with _minValue and one above it with
 * _maxValue, and clears text that doesn't parse as an int. Validate is a per-character check that
 * returns the character to accept, or '\0' to reject it.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_InputField))]
public class InputFieldNumberConstraint : MonoBehaviour
{
    [SerializeField] private int _minValue = 1;
    [SerializeField] private int _maxValue = 10;

    private TMP_InputField _inputField;
    
    private void Awake()
    {
        _inputField = GetComponent<TMP_InputField>();
        _inputField.onValueChanged.AddListener(ValidateValue);
    }

    private char Validate(string input, int charIndex, char addedChar)
    {
        Debug.Log($"String to validate: [{input}], charIndex: [{charIndex}], addedChar: [{addedChar}]");

        string stringToTestValue = input + addedChar.ToString();

        // With a range of 1 to 10, typing '5' after "1" gives 15. That is too high, but it is no
        // longer than "10", and "1" followed by '0' is 10, which is in range, so '0' is returned
        // and the field reads 10.
        if (int.TryParse(stringToTestValue, out int value))
        {
            if ((value >= _minValue) && (value <= _maxValue))
            {
                Debug.Log("Character is valid");
                return addedChar;
            }
            else if (value < _minValue)
            {
                string numberString = _minValue.ToString();
                return numberString[numberString.Length - 1];
            }
            else if (value > _maxValue)
            {
                string numberString = _maxValue.ToString();

                if (stringToTestValue.Length > numberString.Length)
                {
                    return '\0';
                }

                char currentChar = numberString[numberString.Length - 1];
                
                if (int.Parse(input + currentChar.ToString()) > _maxValue)
                {
                    return '\0';
                }
                return currentChar;
            }
        }
        
        return '\0';
    }

    public void ValidateValue(string value)
    {
        bool valid = int.TryParse(value, out int result);

        if (valid)
        {
            if (result < _minValue)
            {
                _inputField.text = _minValue.ToString();
            }
            else if (result > _maxValue)
            {
                _inputField.text = _maxValue.ToString();
            }
        }
        else
        {
            // An empty field, a lone minus sign or any non-integer text is cleared.
            _inputField.text = "";
        }
    }
}
