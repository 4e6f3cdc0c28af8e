/*
 * Keeps the Button on the same GameObject interactable only while every listed input field holds
 * text. A change in any field checks all of them again, and Start runs one check so the button is
 * correct before the first edit.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


[RequireComponent(typeof(Button))]
public class MandatoryInputFieldsForButton : MonoBehaviour
{
    [SerializeField] private TMP_InputField[] _inputFields;
    private Button _button;

    void Start()
    {
        _button = GetComponent<Button>();

        foreach(TMP_InputField inputField in _inputFields)
        {
            inputField.onValueChanged.AddListener((newValue) =>
            {
                ValidateInputFields();
            });
        }

        // Initial check
        ValidateInputFields();
    }

    private void OnInputFieldChanged(string newValue)
    {
        ValidateInputFields();
    }

    private void ValidateInputFields()
    {
        bool allFieldsValid = true;

        foreach(TMP_InputField field in _inputFields)
        {
            // The loop stops at the first empty field. Text made only of spaces counts as filled,
            // and an empty field list leaves the button interactable.
            if (isInputFieldStringEmpty(field.text))
            {
                allFieldsValid = false;
                break;
            }
        }

        _button.interactable = allFieldsValid;
    }

    private bool isInputFieldStringEmpty(string text)
    {
        return string.IsNullOrEmpty(text);
    }
}
